/*
 * Describes one reportable column and turns it into SQL fragments and a remoting descriptor. A
 * field may live in several tables, which are registered through addTable. The select, where and
 * row-number builders then either qualify the field with its single table or wrap every table's
 * copy in COALESCE, in the order the tables were added. The display name and description come from
 * resources keyed by the field ID.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WebAuditReport
{
    public class DataField
    {
        #region public vars / properties
        public string FieldID;
        /// <summary>
        /// Resolved on every read through lString.localize. For example, FieldID ann_text looks up
        /// column_property_ann_text_name, and a missing resource yields null.
        /// </summary>
        public string Name
        {
            get
            {
                string resName = string.Format("column_property_{0}_name", FieldID);
                return lString.localize(resName);
            }
        }
        public string Description
        {
            get
            {
                string resDesc = string.Format("column_property_{0}_description", FieldID);
                return lString.localize(resDesc);
            }
        }
        public bool viewable;
        public bool constrainable;
        public DataFieldType type;
        public bool default_view;
        public bool autoselected;
        public int width;
        #endregion

        #region table management
        /// <summary>
        /// Insertion order matters: COALESCE returns the first non-null value, so the earliest
        /// added table wins when several tables hold the column.
        /// </summary>
        private List<string> tables;
        /// <summary>
        /// Null, empty and already listed names are ignored, so adding the same table twice leaves
        /// one entry.
        /// </summary>
        public void addTable(string table)
        {
            if (!string.IsNullOrEmpty(table) && !tables.Contains(table))
                tables.Add(table);
        }
        public bool UsesTable(string table)
        {
            return tables.Contains(table);
        }
        public IEnumerable<string> Tables
        {
            get
            {
                return tables;
            }
        }
        #endregion

        #region column management
        /// <summary>
        /// Unlike GetSelectArgument, a field with one table (or none) comes back unqualified as
        /// just FieldID, and event_id is always pinned to audit_event. With tables tblA and tblB
        /// and FieldID reason, the result is COALESCE(tblA.reason, tblB.reason).
        /// </summary>
        public string GetWhereArgument()
        {
            if (FieldID == "event_id")
                return "audit_event.event_id";
            else if (tables.Count > 1) /* we're going to need to use coelesce */
            {
                /* something like COALESCE(tbl1.column, tbl2.column, tbl3.column) */
                StringBuilder sb = new StringBuilder();
                sb.Append("COALESCE(");
                bool first = true;
                foreach (string table in tables)
                {
                    if (!first)
                        sb.Append(", ");
                    first = false;
                    sb.Append(FormatSQLColumn(table));
                }
                sb.Append(")");
                return sb.ToString();
            }
            else
                return FieldID;
        }
        /// <summary>
        /// A multi-table field gets an AS FieldID alias so the result column keeps the field's
        /// name, while a single table gives tblA.reason. With no tables added, tables[0] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetSelectArgument()
        {
            if (tables.Count > 1) /* we're going to need to use coelesce */
            {
                /* something like COALESCE(tbl1.column, tbl2.column, tbl3.column) */
                StringBuilder sb = new StringBuilder();
                sb.Append("COALESCE(");
                bool first = true;
                foreach (string table in tables)
                {
                    if (!first)
                        sb.Append(", ");
                    first = false;
                    sb.Append(FormatSQLColumn(table));
                }
                sb.Append(") AS " + FieldID);
                return sb.ToString();
            }
            else
                return FormatSQLColumn(tables[0]);
        }
        
        /// <summary>
        /// Builds the same expression as GetSelectArgument but without the alias, for use inside an
        /// ORDER BY such as the ROW_NUMBER clause built in WholeEventSelection.
        /// </summary>
        public string GetRowNumberArgument()
        {
            if (tables.Count > 1) /* we're going to need to use coalesce */
            {
                /* something like COALESCE(tbl1.column, tbl2.column, tbl3.column) */
                StringBuilder sb = new StringBuilder();
                sb.Append("COALESCE(");
                bool first = true;
                foreach (string table in tables)
                {
                    if (!first)
                        sb.Append(", ");
                    first = false;
                    sb.Append(FormatSQLColumn(table));
                }
                sb.Append(")");
                return sb.ToString();
            }
            else
                return FormatSQLColumn(tables[0]);
        }
        #endregion
        
        /// <summary>
        /// Chosen once in the constructor from the DisplayFilterType; being readonly, it cannot be
        /// replaced afterwards.
        /// </summary>
        public readonly DisplayFilter DisplayFilter;

        #region ctor
        public DataField(DataFieldType type, string id, string name, bool viewable, bool constrainable,
            bool default_view, int width, DisplayFilterType dfilter_type, string description, bool autoselected)
        {
            this.type = type;
            this.FieldID = id;
            this.viewable = viewable;
            this.constrainable = constrainable;
            this.default_view = default_view;
            this.width = width;
            this.autoselected = autoselected;
            this.DisplayFilter = WebAuditReport.DisplayFilter.GetFilter(dfilter_type);
            // The list starts empty, so GetSelectArgument and GetRowNumberArgument need at least
            // one addTable call before use.
            tables = new List<string>();
        }
        #endregion



        private string FormatSQLColumn(string table)
        {
            return string.Format("{0}.{1}", table, FieldID);
        }
        
        // Builds the remotable data field that is sent to the audit server process when the database queries are constructed
        public AuditRemoting.RemotableDataField getRemotableDataField() {
            // Large fields (of doom) need to behave specially, and Oracle has to do it differently than SQL Server.
            if (RemotingInterface.DatabaseIsOracle) {
                // On Oracle, the nine listed IDs are sent as NCLOB descriptors, rect_info as CLOB,
                // and old_sec_desc and new_sec_desc as BLOB. Every other field, and every field on
                // SQL Server, uses the plain descriptor.
                switch (FieldID) {
                    case "custom_reason_data":
                    case "pset_prop_list":
                    case "prop_data":
                    case "old_filter_expr":
                    case "new_filter_expr":
                    case "ann_text":
                    case "search_text":
                    case "reason":
                    case "comment_text":
                        return new AuditRemoting.RemotableDataFieldNCLOB(this.FieldID, this.tables);
                    
                    case "rect_info":
                        return new AuditRemoting.RemotableDataFieldCLOB(this.FieldID, this.tables);
                        
                    case "old_sec_desc":
                    case "new_sec_desc":
                        return new AuditRemoting.RemotableDataFieldBLOB(this.FieldID, this.tables);
                        
                    default:
                        return new AuditRemoting.RemotableDataField(this.FieldID, this.tables);
                }
            } 
			else // SQL Server.
                return new AuditRemoting.RemotableDataField(this.FieldID, this.tables);

        }

    }
}
