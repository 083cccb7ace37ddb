using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace WebAuditReport.classes
{
    /// <summary>
    /// The data fields of a repository, built from the Field rows of the audit metadata; every
    /// repository has the same tables, so the repository name only names the owner.
    /// </summary>
    public class DataFieldManager : IEnumerable<DataField>
    {
        private List<DataField> m_fields = new List<DataField>();

        public DataFieldManager(string repository)
        {
            foreach (DataRow row in Global.ds.Tables["Field"].Rows)
            {
                DataField df = new DataField(
                    (DataFieldType)Enum.Parse(typeof(DataFieldType), (string)row["type"]),
                    (string)row["id"], null,
                    bool.Parse((string)row["viewable"]),
                    bool.Parse((string)row["constrainable"]),
                    bool.Parse((string)row["default_view"]),
                    int.Parse((string)row["width"]),
                    (DisplayFilterType)Enum.Parse(typeof(DisplayFilterType), (string)row["filter"]),
                    null,
                    bool.Parse((string)row["autoselected"]));
                foreach (string table in ((string)row["tables"]).Split(','))
                    df.addTable(table.Trim());
                m_fields.Add(df);
            }
        }

        /// <summary>
        /// Null when no field has that id.
        /// </summary>
        public DataField FindFromID(string id)
        {
            return m_fields.Find(delegate(DataField df) { return df.FieldID == id; });
        }

        public IEnumerator<DataField> GetEnumerator()
        {
            return m_fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_fields.GetEnumerator();
        }
    }
}
