/*
 * Holds the user's choice of event types and columns for an audit report and turns it into SQL and
 * a remoting request. The constructor wraps every event group and event from the data descriptor
 * in option objects and counts how many events offer each column. A column offered by every event
 * is treated as common; the groups then prune and relink those commons, and a synthetic common
 * group can be placed first. Later calls read the selection flags on these options: the column and
 * event collectors feed the SQL builders and getRemotableWholeEventSelection.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WebAuditReport
{
    public class WholeEventSelection
    {
        /// <summary>
        /// Group options in display order. When Global.bPutCommonsOnTop is set, index 0 is the
        /// synthetic common group.
        /// </summary>
        List<EventGroupOption> m_options = new List<EventGroupOption>();
        public List<DataField> CommonCols;
        /// <summary>
        /// The largest number of column options in any one group, recomputed after pruning. The
        /// synthetic common group, added afterwards, is not counted.
        /// </summary>
        public int MaxGroup;
        private OverallReportParams m_param;
        /// <summary>
        /// Set by GetEventTable and null until that method has been called.
        /// </summary>
        public EventTable dtEvent;

        public WholeEventSelection(OverallReportParams param)
        {
            m_param = param;

            int numEvents = 0;
            MaxGroup = 0;

            // Maps each field ID to the number of times events list it, across all groups.
            Dictionary<string, int> CommonCandidateColumns = new Dictionary<string, int>();

            //build all the groups of events
            foreach (EventGroup group in param.DataDescriptor.em.groups)
            {
                // create group option
                EventGroupOption ego = new EventGroupOption(this, group);
                m_options.Add(ego);

                foreach (EventTypeInfo et in group.events)
                {
                    // create events options
                    EventOption eo = new EventOption(ego, et);
                    ego.events.Add(eo);

                    ++numEvents;

                    // collect common candidates
                    foreach (ColumnOption option in eo.ColumnOptions)
                    {
                        string fieldID = option.FieldID;
                        int count;
                        // A field counts once per listing, so it becomes common only when its
                        // total equals the event count. For example, with 3 events each listing
                        // reason, the total is 3, which equals numEvents.
                        if (CommonCandidateColumns.TryGetValue(fieldID, out count) == true)
                            CommonCandidateColumns[fieldID] = count + 1;
                        else
                            CommonCandidateColumns[fieldID] = 1;
                    }
                }
                // Called once the group's events are all in place. The MaxGroup computed in this
                // loop is provisional and is reset after pruning.
                ego.CollectDataFields();

                if (ego.options.Count > MaxGroup)
                    MaxGroup = ego.options.Count;
            }

            // build common columns
            CommonCols = new List<DataField>();
            foreach (KeyValuePair<string, int> kvp in CommonCandidateColumns)
            {
                // Only fields offered by every event qualify. With no events, numEvents is 0 and
                // the dictionary is empty, so CommonCols stays empty.
                if (kvp.Value == numEvents)
                {
                    CommonCols.Add(param.DataDescriptor.dfm.FindFromID(kvp.Key));
                }
            }

            // do common pruning & calculate maxgroup
            MaxGroup = 0;
            foreach (EventGroupOption ego in m_options)
            {
                // Counting after PruneCommonColumns makes MaxGroup reflect the pruned option
                // lists.
                ego.PruneCommonColumns();

                // after pruning is done, we need to relink the common field datafields in events in this group
                ego.LinkEvents();
                
                if (ego.options.Count > MaxGroup)
                    MaxGroup = ego.options.Count;
            }

            if (Global.bPutCommonsOnTop)
            {
                // The id Global.CommonGroupID is what GetAllAvailableColumns tests to include this
                // group's columns.
                EventGroup group = new EventGroup(Global.CommonGroupID, 
                                        "GLOBAL_VAR_COMMON_GROUP_NAME");
                EventGroupOption ego = new EventGroupOption(this, group);
                // Inserted at index 0, which SelectAllCommons and the indexer rely on.
                m_options.Insert(0, ego);

                // collect common columns in the group option
                foreach (DataField df in CommonCols)
                {
                    ColumnOption option = new ColumnOption(ego, df);
                    ego.options.Add(option);
                }

                // the other groups' commons are these same options, so a common column has one
                // selection (StoreSelectedColumns reads and sets it through each group's commons)
                foreach (EventGroupOption other in m_options)
                    if (other != ego)
                        other.commons.Reset(ego.options);
            }
        }

        /// <summary>
        /// Linear search by group id; returns null when no group matches.
        /// </summary>
        public EventGroupOption Find(string id)
        {
            foreach (EventGroupOption option in m_options)
                if (option.group.id.Equals(id))
                    return option;
            return null;
        }

        /// <summary>
        /// Compares by FieldID rather than by reference, so a different DataField instance with the
        /// same ID counts as common.
        /// </summary>
        public bool IsCommon(DataField df)
        {
            return CommonCols.Find(delegate(DataField f) { return ((f.FieldID == df.FieldID)); }) != null;
        }

        /// <summary>
        /// With commons on top, the group at index 0 holds every common column, so selecting all of
        /// its columns is enough. Otherwise each group selects its own commons.
        /// </summary>
        public void SelectAllCommons()
        {
            if (Global.bPutCommonsOnTop == true)
                m_options[0].SelectAllColumns();
            else
            {
                foreach (EventGroupOption group in m_options)
                    group.SelectAllCommons();
            }
        }

        #region list enumerator

        /// <summary>
        /// Lets callers use foreach over the group options directly, in display order.
        /// </summary>
        public IEnumerator<EventGroupOption> GetEnumerator()
        {
            return m_options.GetEnumerator();
        }


        public EventGroupOption this[int i]
        {
            get { return m_options[i]; }
        }

        #endregion


        #region helpers for building result table

        /// <summary>
        /// Replaces dtEvent with a freshly built table on each call.
        /// </summary>
        public EventTable GetEventTable()
        {
            dtEvent = new EventTable(this);
            dtEvent.BuildTableFromOptions();
            return dtEvent;
        }

        #endregion

        /// <summary>
        /// Visits every group-level and event-level column option. A column not in availableColumns
        /// is deselected. An available column is selected only if its field is a default-view
        /// field; otherwise it keeps its current state. The method always returns true.
        /// </summary>
        public bool selectAvailableColumns(List<string> availableColumns)
        {
            foreach (EventGroupOption groupOption in m_options)
            {
                foreach(ColumnOption columnOption in groupOption.options)
                {
                    if (availableColumns.Contains(columnOption.FieldID) == true) {
                        if (columnOption.DataField.default_view == true)
                        {
                            columnOption.selected = true;
                        }
                    } else {
                        columnOption.selected = false;
                    }
                }
                
                foreach(EventOption eventOption in groupOption.events)
                {
                    foreach(ColumnOption columnOption in eventOption.ColumnOptions)
                    {
                        if (availableColumns.Contains(columnOption.FieldID) == true)
                        {
                            if (columnOption.DataField.default_view == true)
                            {
                                columnOption.selected = true;
                            }
                        }
                        else
                        {
                            columnOption.selected = false;
                        }
                    }
                }
            }
            
            return true;
        }
        
        #region Sql builder

        /// <summary>
        /// Returns the union of selected columns by FieldID, in first-seen order. Group-level
        /// options count regardless of the event selection, while event-level options count only
        /// for selected events. Order matters because the SQL builders emit the first column first,
        /// and the paged query falls back to it for sorting.
        /// </summary>
        public List<DataField> GetAllSelectedColumns()
        {
            List<DataField> listSelectedCols = new List<DataField>();

            // collect selected cols from options
            foreach (EventGroupOption groupOption in m_options)
            {
                foreach (ColumnOption option in groupOption.options)
                {
                    if (option.selected == false)
                        continue;

                    // Deduplicating by FieldID means a field selected in several groups appears
                    // once, which the SQL builders' first-element comma test depends on.
                    int nIndex = listSelectedCols.FindIndex(delegate(DataField d) { return (d.FieldID == option.FieldID); });

                    if (nIndex == -1)
                    {
                        listSelectedCols.Add(option.DataField);
                    }
                }
                foreach (EventOption eventOption in groupOption.events)
                {
                    // only selected events are taken into account
                    if (eventOption.selected == false)
                        continue;

                    foreach (ColumnOption option in eventOption.ColumnOptions)
                    {
                        if (option.selected == false)
                            continue;

                        int nIndex = listSelectedCols.FindIndex(delegate(DataField d) { return (d.FieldID == option.FieldID); });

                        if (nIndex == -1)
                        {
                            listSelectedCols.Add(option.DataField);
                        }
                    }
                }
            }

            return listSelectedCols;
        }

        /// <summary>
        /// Unlike GetAllSelectedColumns, ignores column selection. It takes every option of the
        /// synthetic common group plus every column of each selected event, deduplicated by
        /// FieldID. Other groups' own options are not included.
        /// </summary>
        public List<DataField> GetAllAvailableColumns()
        {
            List<DataField> listSelectedCols = new List<DataField>();

            // collect available cols from options
            foreach (EventGroupOption groupOption in m_options)
            {
                if (groupOption.group.id == Global.CommonGroupID)
                {
                    foreach (ColumnOption option in groupOption.options)
                    {
                        int nIndex = listSelectedCols.FindIndex(delegate(DataField d) { return (d.FieldID == option.FieldID); });

                        if (nIndex == -1)
                        {
                            listSelectedCols.Add(option.DataField);
                        }
                    }
                }
                foreach (EventOption eventOption in groupOption.events)
                {
                    // only selected events are taken into account
                    if (eventOption.selected == false)
                        continue;

                    foreach (ColumnOption option in eventOption.ColumnOptions)
                    {
                        int nIndex = listSelectedCols.FindIndex(delegate(DataField d) { return (d.FieldID == option.FieldID); });

                        if (nIndex == -1)
                        {
                            listSelectedCols.Add(option.DataField);
                        }
                    }
                }
            }

            return listSelectedCols;
        }

        /// <summary>
        /// Events follow group order, then event order within each group.
        /// </summary>
        public List<EventTypeInfo> GetAllSelectedEvents()
        {
            List<EventTypeInfo> listSelectedEvents = new List<EventTypeInfo>();

            //collect selected events from options
            foreach (EventGroupOption groupOption in m_options)
                foreach (EventOption eventOption in groupOption.events)
                    if (eventOption.selected == true)
                        listSelectedEvents.Add(eventOption.et);

            return listSelectedEvents;
        }

        /* Assumes caller is generating the beginning of an SQL statement, and has issued
         * an appropriate preceeding SQL clause */
        private void AppendInClause(StringBuilder sb, List<EventTypeInfo> listEvents)
        {
            // Produces, for example, EventTypeCol IN (a, b). Selecting AUDITEVT_DELETE_ENTRY also
            // adds AUDITEVT_DELETE_ENTRY_DATA_WITH_REASON right after it. Callers invoke this only
            // with a non-empty list, since an empty one would yield IN ().
            sb.Append(Global.EventTypeCol + " IN (");
            foreach (EventTypeInfo eti in listEvents)
            {
                // Comma placement compares each element against the first element by reference.
                if (eti != listEvents[0])
                    sb.Append(", ");
                sb.Append(((int)eti.type).ToString());
                if (eti.type == EventType.AUDITEVT_DELETE_ENTRY)
                    sb.Append(", " + ((int)EventType.AUDITEVT_DELETE_ENTRY_DATA_WITH_REASON).ToString());
            }
            sb.Append(")");
        }

        public string GetSqlSelect()
        {
            List<DataField> listSelectedCols = GetAllSelectedColumns();
            List<string> listTables = GetTablesForAllFields(listSelectedCols);
            List<EventTypeInfo> listSelectedEvents = GetAllSelectedEvents();

            // The bitwise OR is zero only when both counts are zero. Since the tables come from
            // the columns, this returns empty when no column is selected.
            if ((listSelectedCols.Count | listTables.Count) == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            foreach (DataField df in listSelectedCols)
            {
                if (df != listSelectedCols[0])
                    sb.Append(", ");

                sb.Append(df.GetSelectArgument());
            }
            sb.AppendFormat(" FROM " + Global.CommonTable);
            // Every table other than the common one is left-joined on the shared ID, so an event
            // with no row in a joined table still appears, with nulls for that table's columns.
            foreach (string table in listTables)
            {
                // external join - open query
                sb.AppendFormat(" LEFT JOIN {0} ON {1}.{2} = {0}.{2}", table, Global.CommonTable, Global.CommonID);
            }
            sb.Append(" WHERE ");
            // With no event selected, 0=0 keeps the WHERE clause valid and matches every row.
            if (listSelectedEvents.Count != 0)
            {
                AppendInClause(sb, listSelectedEvents);
            }
            else
                sb.Append(" 0=0 ");
            

            return sb.ToString();
        }

        /// <summary>
        /// Returns distinct tables in first-seen order, leaving out Global.CommonTable because it
        /// is already the FROM table.
        /// </summary>
        private List<string> GetTablesForAllFields(List<DataField> listCols)
        {
            List<string> listTables = new List<string>();
            foreach (DataField field in listCols)
            {
                foreach (string table in field.Tables)
                {
                    if (table == Global.CommonTable) /* already being queried */
                        continue;
                    if (!listTables.Contains(table))
                        listTables.Add(table);
                }
            }
            return listTables;
        }

        /// <summary>
        /// Uses the same joins and event filter as GetSqlSelect, so the count matches that query's
        /// row count.
        /// </summary>
        public string GetSqlSelectCount()
        {
            List<DataField> listSelectedCols = GetAllSelectedColumns();
            List<string> listTables = GetTablesForAllFields(listSelectedCols);
            List<EventTypeInfo> listSelectedEvents = GetAllSelectedEvents();

            if (listSelectedCols.Count == 0 && listTables.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT COUNT(*)");
            sb.Append(" FROM " + Global.CommonTable);
            foreach (string table in listTables)
            {
                sb.AppendFormat(" LEFT JOIN {0} ON {1}.{2} = {0}.{2}", table, Global.CommonTable, Global.CommonID);
            }
            sb.Append(" WHERE ");
            if (listSelectedEvents.Count != 0)
            {
                AppendInClause(sb, listSelectedEvents);
            }
            else
                sb.Append(" 0=0 ");

            return sb.ToString();
        }
        #endregion
        
        /// <summary>
        /// Builds a select over the caller's columns, not the stored selection, plus a Cur_Rank_
        /// ROW_NUMBER column. The event filter still comes from the stored event selection.
        /// </summary>
        public string GetSqlSelectCustomPagedDerivedTable(List<DataField> selectedCols, 
                                                          string primarySortCol, bool primaryIsDesc, 
                                                          string secondarySortCol, bool secondaryIsDesc)
        {
            List<string> listTables = GetTablesForAllFields(selectedCols);
            List<EventTypeInfo> listSelectedEvents = GetAllSelectedEvents();

            // An empty selectedCols returns here, which keeps the selectedCols[0] fallback below
            // in range.
            if ((selectedCols.Count | listTables.Count) == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            DataField primaryfield=null;
            DataField secondaryfield=null;
            foreach (DataField df in selectedCols)
            {
                if (df != selectedCols[0])
                    sb.Append(", ");

                sb.Append(df.GetSelectArgument());
                if (df.FieldID == primarySortCol)
                  primaryfield = df;
                if (df.FieldID == secondarySortCol)
                  secondaryfield = df;
            }
            // A primary sort ID that matches no selected column falls back to the first column,
            // and the secondary key is used only when it matches one. For example, primary reason
            // descending with an unmatched secondary gives ROW_NUMBER() OVER(ORDER BY
            // reason-expression DESC) AS Cur_Rank_.
            if (primaryfield == null) primarySortCol = selectedCols[0].GetRowNumberArgument();
            else primarySortCol = primaryfield.GetRowNumberArgument();
            if (secondaryfield != null)
              secondarySortCol = secondaryfield.GetRowNumberArgument();
            sb.Append(", ");
            if (secondaryfield == null)
              sb.AppendFormat("ROW_NUMBER() OVER(ORDER BY {0} {1}) AS {2}",
                              primarySortCol,
                              (primaryIsDesc ? "DESC" : "ASC"), "Cur_Rank_");
            else
              sb.AppendFormat("ROW_NUMBER() OVER(ORDER BY {0} {1},{2} {3}) AS {4}",
                              primarySortCol,
                              (primaryIsDesc ? "DESC" : "ASC"),
                              secondarySortCol,
                              (secondaryIsDesc ? "DESC" : "ASC"), "Cur_Rank_");
            sb.Append(" FROM " + Global.CommonTable);
            foreach (string table in listTables)
            {
                sb.Append(" LEFT JOIN " + table
                            + " ON " + Global.CommonTable + "." + Global.CommonID + " = " + table + "." + Global.CommonID);
            }
            sb.Append(" WHERE ");
            if (listSelectedEvents.Count != 0)
            {
                AppendInClause(sb, listSelectedEvents);
            }
            else
                sb.Append(" 0=0 ");

            return sb.ToString();
        }
        
        /// <summary>
        /// Sends the event type numbers of the selected events and a remotable descriptor for each
        /// selected column, both taken from the current selection.
        /// </summary>
        public AuditRemoting.RemotableWholeEventSelection getRemotableWholeEventSelection() {
            List<int> EventList = new List<int>();

            // We should get the event list here, always get it from here so we don't have to re-generate & re-send both.
            List<EventTypeInfo> UserSelectedEvents = this.GetAllSelectedEvents();
            foreach (EventTypeInfo et in UserSelectedEvents)
            {
                EventList.Add((int)et.type);
            }

            List<DataField> listSelectedCols = GetAllSelectedColumns();
            List<AuditRemoting.RemotableDataField> SelectedDataFields = new List<AuditRemoting.RemotableDataField>();
            foreach (DataField field in listSelectedCols)
            {
                SelectedDataFields.Add(field.getRemotableDataField());
            }
            
            return new AuditRemoting.RemotableWholeEventSelection(EventList, SelectedDataFields);
        }
    }
}
