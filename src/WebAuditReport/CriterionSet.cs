/*
 * Groups the criteria of one data column with that column's DataField, exposing the field's id,
 * name and type, and lets callers add criteria, find one by type and enumerate them in the order
 * added. The field properties give null or DataFieldType.NULL when no field was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WebAuditReport
{
    /// <summary>
    /// The criteria of one column, one per criterion type its data type allows.
    /// </summary>
    public class CriterionSet : IEnumerable<Criterion>
    {
        private List<Criterion> m_criteria = new List<Criterion>();
        private DataField m_field;

        public CriterionSet(DataField field)
        {
            m_field = field;
        }

        public string FieldID
        {
            get { return m_field == null ? null : m_field.FieldID; }
        }

        public string FieldName
        {
            get { return m_field == null ? null : m_field.Name; }
        }

        public DataFieldType FieldType
        {
            get { return m_field == null ? DataFieldType.NULL : m_field.type; }
        }

        public DataField DataField
        {
            get { return m_field; }
        }

        public void Add(Criterion c)
        {
            m_criteria.Add(c);
        }

        public bool isInUse()
        {
            // True as soon as one member reports InUse; an empty set is never in use.
            return m_criteria.Exists(delegate(Criterion c) { return c.InUse; });
        }

        /// <summary>
        /// The member of that type, or null.
        /// </summary>
        public Criterion Find(CriterionType t)
        {
            // List.Find returns the first match, so if two criteria of one type are added, the
            // later one is never found.
            return m_criteria.Find(delegate(Criterion c) { return c.CriterionType == t; });
        }

        public IEnumerator<Criterion> GetEnumerator()
        {
            return m_criteria.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_criteria.GetEnumerator();
        }
    }
}
