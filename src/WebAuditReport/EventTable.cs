/*
 * Flattens a WholeEventSelection into rows for a grid: one row per event group, followed by one
 * row per event in that group. Fixed columns hold identity and state flags. They are followed by
 * one bool column per common column, then three columns per option slot up to MaxGroup: visible,
 * checked and label text. Group rows fill the slots with the group's own options in order, while
 * event rows mark the slots that their column options point to.
 */
using System;
using System.Data;

namespace WebAuditReport
{
    /// <summary>
    /// Builds a table of event options that can be used e.g. with a grid control
    /// </summary>
    public class EventTable : DataTable
    {
        WholeEventSelection options;
        public EventTable(WholeEventSelection options)
        {
            this.options = options;
        }

        /// <summary>
        /// builds the table according to the event options
        /// </summary>
        public void BuildTableFromOptions()
        {
            // Clear removes rows only and the columns added below remain. A second call on the
            // same table therefore adds names that already exist, which DataColumnCollection
            // rejects.
            this.Clear();

            //set up columms
            DataColumn c = new DataColumn("_Event", typeof(string));
            this.Columns.Add(c);

            c = new DataColumn("_ID",typeof(string));
            this.Columns.Add(c);

            c = new DataColumn("Group", typeof(string));
            this.Columns.Add(c);
            
            c = new DataColumn("_Selected", typeof(bool));
            this.Columns.Add(c);

            c = new DataColumn("_Visible", typeof(bool));
            this.Columns.Add(c);

            c = new DataColumn("_IsGroup", typeof(bool));
            this.Columns.Add(c);

            c = new DataColumn("_ShowEvtOption", typeof(bool));
            this.Columns.Add(c);

            c = new DataColumn("_Expanded", typeof(bool));
            this.Columns.Add(c);

            c = new DataColumn("_SetAll", typeof(bool));
            this.Columns.Add(c);

            foreach (DataField df in options.CommonCols)
            {
                c = new DataColumn(df.FieldID, typeof(bool));
                this.Columns.Add(c);
            }

            // Slot i gets the columns "_i_visible", "_i" and "_i_colname"; with MaxGroup 2 these
            // are _0_visible, _0, _0_colname, _1_visible, _1 and _1_colname.
            for (int i = 0; i < options.MaxGroup; i++)
            {
                c = new DataColumn(GetColumnVisibleName(i), typeof(bool));
                this.Columns.Add(c);
                c = new DataColumn(GetColumnCheckedName(i), typeof(bool));
                this.Columns.Add(c);

                c = new DataColumn(GetColumnTextName(i), typeof(string));
                this.Columns.Add(c);
            }

            //set up rows
            foreach (EventGroupOption group in options)
            {
                DataRow row = this.NewRow();
                this.Rows.Add(row);

                // Group rows carry the group ID and event rows carry the event type. Both carry
                // the group name in Group, which ties each event to its group.
                row["_ID"] = group.group.id;
                row["_Event"] = group.group.name;
                row["_Visible"] = true;
                row["_IsGroup"] = true;
                row["_Expanded"] = false;
                row["_Selected"] = group.selected;
                row["_SetAll"] = group.setAll;

                row["Group"] = group.group.name;

                // While Global.bPutCommonsOnTop is true, which is its initial value, the
                // common-column cells are not written and stay DBNull.
                if (!Global.bPutCommonsOnTop)
                {
                    foreach (DataField df in options.CommonCols)
                    {
                        ColumnOption co = group.FindCommonOption(df.FieldID);
                        row[df.FieldID] = co.selected;
                    }
                }

                // column set up...
                //   for each option...
                for (int i = 0; i < options.MaxGroup; i++)
                {
                    if (i < group.options.Count)
                    {
                        //   set up pull down visible value
                        row[GetColumnVisibleName(i)] = true;
                        //   set up checked value
                        row[GetColumnCheckedName(i)] = group.options[i].selected;
                        //   set up column name
                        row[GetColumnTextName(i)] = group.options[i].FieldName;
                    }
                    else
                    {
                        // Slots past the group's own options get only an empty label; their
                        // visible and checked cells stay DBNull.
                        row[GetColumnTextName(i)] = "";
                    }
                }

                foreach (EventOption ESOption in group.events)
                {
                    DataRow subrow = this.NewRow();
                    subrow["_ID"] = ESOption.et.type;
                    subrow["_Event"] = ESOption.et.name;
                    subrow["_IsGroup"] = false;
                    subrow["_ShowEvtOption"] = !Global.bNoEventChecks;

                    subrow["_Visible"] = false;
                    subrow["_Selected"] = ESOption.selected;
                    subrow["Group"] = group.group.name;

                    this.Rows.Add(subrow);


                    if (!Global.bPutCommonsOnTop)
                    {
                        foreach (DataField dfCommon in options.CommonCols)
                        {
                            ColumnOption co = ESOption.FindOption(dfCommon.FieldID);
                            if (co != null)
                            {
                                subrow[dfCommon.FieldID] = co.selected;
                            }
                        }
                    }

                    foreach (ColumnOption co in ESOption.ColumnOptions)
                    {
                        // A negative index means the option has no slot and is skipped. A
                        // non-negative index must be below MaxGroup, because only those slot
                        // columns exist.
                        int group_idx = co.group_idx;
                        if (group_idx >= 0)
                        {
                            subrow[GetColumnVisibleName(group_idx)] = true;
                            subrow[GetColumnCheckedName(group_idx)] = co.selected;
                        }
                    }
                    // Slots that no option marked become not visible. This walks the first
                    // ESOption.Count slots, so that count must not exceed MaxGroup. For example,
                    // with slots 0 and 2 marked and a Count of 3, slot 1 is set to false.
                    for (int i = 0; i < ESOption.Count; i++)
                    {
                        string columnVisible = GetColumnVisibleName(i);
                        if (subrow[columnVisible] is DBNull)
                        {
                            subrow[columnVisible] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Name of the checked column for a slot, such as "_3" for slot 3.
        /// </summary>
        public static string GetColumnCheckedName(int num)
        {
            return '_' + num.ToString();
        }

        public static string GetColumnVisibleName(int num)
        {
            return '_' + num.ToString() + "_visible";
        }

        public static string GetColumnTextName(int num)
        {
            return '_' + num.ToString() + "_colname";
        }
    }
}
