/*
 * Builds one CriterionSet for each constrainable data field, holding one Criterion per criterion
 * type that the field's data type allows, and turns the criteria in use into an SQL WHERE
 * fragment. The operator templates and negate flags sit in a static table keyed by criterion type,
 * built once, and Find(CriterionType) serves them to every report. GetSqlClause walks the sets in
 * field order. It lends trustee criteria the users their operands name, asks each criterion for
 * its text and records in the caller's usedFields each field that produced some.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WebAuditReport.classes;

namespace WebAuditReport
{
    /// <summary>
    /// The criteria of a report: one CriterionSet per constrainable column. The definitions are
    /// shared by all reports, one per criterion type, but for the trustee ones, which each
    /// criterion copies.
    /// </summary>
    public class WholeCriteria
    {
        /// <summary>
        /// Built once when the type initializes; every report reads the same table.
        /// </summary>
        private static Dictionary<CriterionType, CriterionDef> s_definitions = BuildDefinitions();

        private static Dictionary<CriterionType, CriterionDef> BuildDefinitions()
        {
            List<CriterionDef> defs = new List<CriterionDef>();
            // In each template {0} is the column and {1} the value. The last argument is the
            // negate flag, so a negated type shares the positive template: NOT_EQUAL_TO and EQUALS
            // both use "{0} = {1}".
            defs.Add(new CriterionDef(CriterionType.LESS_THAN, "criterion_LESS_THAN", "{0} < {1}", false));
            defs.Add(new CriterionDef(CriterionType.GREATER_THAN, "criterion_GREATER_THAN", "{0} > {1}", false));
            defs.Add(new CriterionDef(CriterionType.EQUALS, "criterion_EQUALS", "{0} = {1}", false));
            defs.Add(new CriterionDef(CriterionType.NOT_EQUAL_TO, "criterion_NOT_EQUAL_TO", "{0} = {1}", true));
            defs.Add(new CriterionDef(CriterionType.GREATER_EQUAL, "criterion_GREATER_EQUAL", "{0} >= {1}", false));
            defs.Add(new CriterionDef(CriterionType.LESS_EQUAL, "criterion_LESS_EQUAL", "{0} <= {1}", false));
            defs.Add(new CriterionDef(CriterionType.LIKE, "criterion_LIKE", "{0} LIKE {1}", false));
            defs.Add(new CriterionDef(CriterionType.UNLIKE, "criterion_UNLIKE", "{0} LIKE {1}", true));
            // Bit-mask tests: with a field value of 6 and a mask of 4, 6 & 4 = 4, so ALL_ON and
            // SOME_ON hold and ALL_OFF fails.
            defs.Add(new CriterionDefHex(CriterionType.ALL_ON, "criterion_ALL_ON", "{0} & {1} = {1}", false));
            defs.Add(new CriterionDefHex(CriterionType.SOME_ON, "criterion_SOME_ON", "{0} & {1} <> 0", false));
            defs.Add(new CriterionDefHex(CriterionType.ALL_OFF, "criterion_ALL_OFF", "{0} & {1} = 0", false));
            // Date ranges take no template or negate flag here.
            defs.Add(new CriterionDefDateRange(CriterionType.IN_DATE_RANGE, "criterion_IN_DATE_RANGE"));
            defs.Add(new CriterionDefTrustees(CriterionType.LIKE_TRUSTEE, "criterion_LIKE_TRUSTEE", "{0} LIKE {1}", false));
            defs.Add(new CriterionDefTrustees(CriterionType.UNLIKE_TRUSTEE, "criterion_UNLIKE_TRUSTEE", "{0} LIKE {1}", true));
            defs.Add(new CriterionDefTrustees(CriterionType.LIKE_NAME, "criterion_LIKE_NAME", "{0} LIKE {1}", false));
            defs.Add(new CriterionDefTrustees(CriterionType.UNLIKE_NAME, "criterion_UNLIKE_NAME", "{0} LIKE {1}", true));
            defs.Add(new CriterionDef(CriterionType.IN, "criterion_IN", "{0} = {1}", false));
            defs.Add(new CriterionDef(CriterionType.NOT_IN, "criterion_NOT_IN", "{0} = {1}", true));
            defs.Add(new CriterionDef(CriterionType.EQUAL_TO_STRING, "criterion_EQUAL_TO_STRING", "{0} = {1}", false));
            defs.Add(new CriterionDef(CriterionType.NOT_EQUAL_TO_STRING, "criterion_NOT_EQUAL_TO_STRING", "{0} = {1}", true));
            defs.Add(new CriterionDefTrustees(CriterionType.EQUAL_TO_TRUSTEE, "criterion_EQUAL_TO_TRUSTEE", "{0} = {1}", false));
            defs.Add(new CriterionDefTrustees(CriterionType.NOT_EQUAL_TO_TRUSTEE, "criterion_NOT_EQUAL_TO_TRUSTEE", "{0} = {1}", true));

            Dictionary<CriterionType, CriterionDef> result = new Dictionary<CriterionType, CriterionDef>();
            // Keyed by each definition's own type; every type is listed once above, so none
            // replaces another.
            foreach (CriterionDef def in defs)
                result[def.type] = def;
            return result;
        }

        /// <summary>
        /// The criterion types each data type allows.
        /// </summary>
        private static CriterionType[] TypesFor(DataFieldType t)
        {
            // A new array on every call; a data type not handled below gets an empty array, and
            // the constructor still adds that field's empty set.
            switch (t)
            {
                case DataFieldType.NUMERIC:
                    return new CriterionType[] { CriterionType.EQUALS, CriterionType.NOT_EQUAL_TO, CriterionType.LESS_THAN,
                        CriterionType.GREATER_THAN, CriterionType.LESS_EQUAL, CriterionType.GREATER_EQUAL,
                        CriterionType.IN, CriterionType.NOT_IN };
                case DataFieldType.BOOLEAN:
                    return new CriterionType[] { CriterionType.EQUALS, CriterionType.NOT_EQUAL_TO };
                case DataFieldType.DATETIME:
                    return new CriterionType[] { CriterionType.IN_DATE_RANGE };
                case DataFieldType.STRING:
                    return new CriterionType[] { CriterionType.LIKE, CriterionType.UNLIKE,
                        CriterionType.EQUAL_TO_STRING, CriterionType.NOT_EQUAL_TO_STRING };
                case DataFieldType.BINFLAGS:
                    return new CriterionType[] { CriterionType.ALL_ON, CriterionType.SOME_ON, CriterionType.ALL_OFF };
                case DataFieldType.TRUSTEE:
                    return new CriterionType[] { CriterionType.LIKE_TRUSTEE, CriterionType.UNLIKE_TRUSTEE,
                        CriterionType.LIKE_NAME, CriterionType.UNLIKE_NAME,
                        CriterionType.EQUAL_TO_TRUSTEE, CriterionType.NOT_EQUAL_TO_TRUSTEE };
                default:
                    return new CriterionType[0];
            }
        }

        /// <summary>
        /// The shared definition of that type.
        /// </summary>
        public static CriterionDef Find(CriterionType type)
        {
            // The dictionary indexer throws KeyNotFoundException for a type with no definition.
            return s_definitions[type];
        }

        public List<CriterionSet> csets = new List<CriterionSet>();

        public WholeCriteria(DataFieldManager dfm)
        {
            // Sets follow the field manager's order, which also fixes the order of the clauses
            // GetSqlClause joins.
            foreach (DataField df in dfm)
            {
                // Fields that can't be constrained get no set, so Find(fieldId) returns null for
                // them.
                if (!df.constrainable)
                    continue;
                CriterionSet cset = new CriterionSet(df);
                foreach (CriterionType t in TypesFor(df.type))
                    cset.Add(new Criterion(t, df.FieldID));
                csets.Add(cset);
            }
        }

        /// <summary>
        /// The criteria of that column, null for an unknown one; with no column, a set of the
        /// criteria in use in the whole report.
        /// </summary>
        public CriterionSet Find(string fieldId)
        {
            if (fieldId == null)
            {
                // The combined set has no DataField; it gathers in-use criteria from every column
                // in field order.
                CriterionSet inUse = new CriterionSet(null);
                foreach (CriterionSet cset in csets)
                    foreach (Criterion c in cset)
                        if (c.InUse)
                            inUse.Add(c);
                return inUse;
            }
            // The first set whose FieldID matches, or null when none does.
            return csets.Find(delegate(CriterionSet s) { return s.FieldID == fieldId; });
        }

        /// <summary>
        /// That column's criterion of that type, or null.
        /// </summary>
        public Criterion FindCriterion(string fieldId, CriterionType type)
        {
            CriterionSet cset = Find(fieldId);
            return cset == null ? null : cset.Find(type);
        }

        /// <summary>
        /// The WHERE text of all criteria in use, joined with AND ("" when none), with the values
        /// of its placeholders. Trustee criteria get the users of their operands first.
        /// </summary>
        public string GetSqlClause(Dictionary<string, object> queryStringParameters,
            List<User> selectedUsers, List<User> filteredUsers, List<DataField> usedFields)
        {
            List<string> clauses = new List<string>();
            foreach (CriterionSet cset in csets)
            {
                foreach (Criterion c in cset)
                {
                    if (!c.InUse)
                        continue;
                    CriterionDef def = WholeCriteria.Find(c.CriterionType);
                    bool trustees = def is CriterionDefTrustees;
                    if (trustees)
                    {
                        // Negated trustee criteria draw from filteredUsers, the others from
                        // selectedUsers. Only users whose id matches an operand id are kept:
                        // operands 3 and 7 against selected users 3 and 5 yield user 3.
                        List<User> users = def.negate ? filteredUsers : selectedUsers;
                        c.SelectedUsers = users.FindAll(delegate(User u) { return c.Operands.Exists(delegate(Operand o) { return o.id == u.id; }); });
                    }
                    // A field without a display filter passes DisplayFilterType.NULL.
                    DisplayFilterType filterType = cset.DataField.DisplayFilter == null ? DisplayFilterType.NULL : cset.DataField.DisplayFilter.type;
                    string clause = c.GetSqlClause(filterType, queryStringParameters, cset.DataField.GetWhereArgument());
                    // the criterion's users are only lent for this clause
                    if (trustees)
                        c.SelectedUsers = null;
                    // A criterion that produces empty text adds no clause and does not mark its
                    // field as used.
                    if (clause.Length > 0)
                    {
                        clauses.Add("(" + clause + ")");
                        // usedFields may arrive non-empty; the Contains check adds each field at
                        // most once.
                        if (!usedFields.Contains(cset.DataField))
                            usedFields.Add(cset.DataField);
                    }
                }
            }
            // For example the clauses "a" and "b" give "(a) AND (b)", and no clauses give "".
            return string.Join(" AND ", clauses.ToArray());
        }
    }
}
