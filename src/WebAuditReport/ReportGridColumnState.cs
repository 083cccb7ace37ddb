using System;
using System.Text;

namespace WebAuditReport
{
    using ComponentArt.Web.UI;
    using System.Collections.Generic;

    /// <summary>
    /// The state of the report grid database columns as they appear in the data grid.
    /// </summary>
    public class ReportGridColumnState
    {
        //
        // Assumes that column names are unique.
        // otherwise we cannot guarantee we remove the correct column later.
        //
        private class ColumnObject : IEquatable<ColumnObject>, IComparable<ColumnObject>
        {
            /// <summary>
            /// The name of the column.
            /// </summary>
            public String colName;

            /// <summary>
            /// The width of the column.
            /// </summary>
            public Int32 colWidth;

            /// <summary>
            /// The parameterless constructor leaves colName null, and Equals and CompareTo would
            /// then throw on it.
            /// </summary>
            public ColumnObject() { }

            public ColumnObject(String name)
            {
                this.colName = name;
                // A width of -1 means no width is stored, and SetGridColumnWidths skips any width
                // that is not above zero.
                this.colWidth = -1;
            }

            public ColumnObject(String name, Int32 width)
            {
                this.colName = name;
                this.colWidth = width;
            }

            /// <see cref="System.IEquatable<ColumnObject>">   
            public Boolean Equals(ColumnObject other)
            {
                // Equality depends only on the name, so List.Contains, IndexOf and Remove find a
                // column whatever its width; a width passed in to look something up is ignored.
                return colName.Equals(other.colName);
            }

            /// <see cref="System.IComparable<ColumnObject>">      
            public Int32 CompareTo(ColumnObject other)
            {
                // Ordinal position is not involved; this compares by name only, using the
                // culture-sensitive String.CompareTo.
                return colName.CompareTo(other.colName);
            }
        }

        /// <summary>
        /// The list of columns currently displayed in the report grid.
        /// </summary>
        private List<ColumnObject> columnList;

        /// <summary>
        /// Constructs an empty (all columns hidden) ReportGridColumnState object.
        /// </summary>
        public ReportGridColumnState()
        {
            columnList = new List<ColumnObject>();
        }

        /// <summary>
        /// Returns the current column order.
        /// </summary>
        /// <returns>the current column order.</returns>
        public List<String> GetColumnOrder()
        {
            List<String> result = new List<String>();
            // columnList is set in the constructor and again only by ReorderColumns, so this check
            // matters only for a null assigned from outside.
            if (columnList != null)
            {
                foreach (ColumnObject col in columnList)
                {
                    result.Add(col.colName);
                }
            }
            return result;
        }

        /// <summary>
        /// A utility function to determine whether the column state is empty, no
        /// columns are displayed.
        /// </summary>
        /// <returns><b>true</b> if no columns are currently displayed.
        /// <b>false</b> if some columns are displayed.</returns>
        public Boolean isEmpty()
        {
            return (this.columnList.Count == 0);
        }

        /// <summary>
        /// A utility function to clear all currently displayed columns.
        /// </summary>
        public void Clear()
        {
            this.columnList.Clear();
        }

        /// <summary>
        /// Determines whether a column is currently displayed.
        /// </summary>
        /// <param name="colName"> database column name </param>
        /// <returns><b>true</b> if the column is currently displayed.
        /// <b>false</b> the column is not currently displayed.</returns>
        public Boolean ContainsColumn(String colName)
        {
            // A throwaway object with the same name is enough to search, since equality looks only
            // at the name.
            ColumnObject temp = new ColumnObject(colName);
            return this.columnList.Contains(temp);
        }

        /// <summary>
        /// Hides the specified column (removes it from the list of displayed columns).
        /// </summary>
        /// <param name="colName"> database column name </param>
        public Boolean HideColumn(String colName)
        {
            ColumnObject column = new ColumnObject(colName);
            // Removes the first entry with this name and returns false when none is shown.
            return this.columnList.Remove(column);
        }

        /// <summary>
        /// Sets the column width in the display column list for the specified database column.
        /// </summary>
        /// <param name="colName"> database column name to resize. </param>
        /// <param name="colWidth"> the new width of the database column. </param>
        public Boolean SetColumnWidth(String colName, Int32 colWidth)
        {
            // The whole entry is replaced with a new one, so the column keeps its position and
            // only its width changes.
            ColumnObject replacement = new ColumnObject(colName, colWidth);
            Int32 index = this.columnList.IndexOf(replacement);
            if (index != -1)
            {
                this.columnList[index] = replacement;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ensures that the list of displayed columns includes the newly
        /// specified display column list.
        /// <para>
        /// This method is usually called in response to a column chooser
        /// ajax event where the list of displayed columns changes.
        /// </para>
        /// </summary>
        /// <param name="newColumnList"> the set of database columns to include in the
        /// displayed columns list.
        /// </param>
        public Boolean ShowColumns(String[] newColumnList)
        {
            Boolean result = false;
            foreach (String each in newColumnList)
            {
                // ShowColumn runs before the || so that every name gets added, even after result
                // is already true.
                result = ShowColumn(each) || result;
            }
            return result;
        }

        /// <summary>
        /// For the current column to the specified new index.
        /// </summary>
        /// <param name="colName">column name to move</param>
        /// <param name="index">new index in list.</param>
        /// <returns>
        /// <b>true</b> if the column was moved.
        /// <b>false</b> if the column was not currently displayed.
        /// </returns>
        public Boolean MoveColumn(String colName, Int32 index)
        {
            ColumnObject insertObj = new ColumnObject(colName);
            if (this.columnList.Contains(insertObj))
            {
                // Removing first shifts later entries down, so the index is taken against the
                // shortened list; an index above the new count makes Insert throw after the column
                // has already been removed.
                this.columnList.Remove(insertObj);
                this.columnList.Insert(index, insertObj);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the column before the other column.
        /// </summary>
        /// <param name="colName">column to move</param>
        /// <param name="beforeColumn">column right after the moved column.</param>
        /// <returns>
        /// <b>true</b> if <paramref name="colName">column to move</paramref>
        /// <b>false</b> if the column was not currently displayed.
        /// </returns>
        public bool MoveColumn(String colName, String beforeColumn)
        {
            ColumnObject moveObj = new ColumnObject(colName);
            ColumnObject beforeObj = new ColumnObject(beforeColumn);
            if (this.columnList.Contains(moveObj) && this.columnList.Contains(beforeObj))
            {
                // When the moved column sits before beforeColumn, removing it shifts beforeColumn
                // down one, so the target index is taken one lower. For example, moving A before C
                // in [A,B,C] gives [B,A,C].
                int desired_idx = this.columnList.IndexOf(beforeObj);
                if (this.columnList.IndexOf(moveObj) < desired_idx) desired_idx--;
                return MoveColumn(colName, desired_idx);
            }
            return false;
        }

        /// <summary>
        /// Sets the current visible column order to the specified.
        /// <para>
        /// This is typically called after a drag action has completed
        /// to make the display reflect the result.
        /// </para>
        /// </summary>
        /// <param name="newOrder"> new display order of columns. </param>
        /// <returns>
        /// <b>true</b> if the order is set properly.
        /// <b>false</b> otherwise.
        /// </returns>
        public Boolean ReorderColumns(String[] newOrder)
        {
            List<ColumnObject> newColumnList = new List<ColumnObject>();
            for (Int32 i = 0; i < newOrder.Length; i++)
            {
                // Find the column name in the current list and add it to the end of
                // the new list.
                Int32 index = this.columnList.IndexOf(new ColumnObject(newOrder[i]));
                // Names that are not shown are ignored, and a repeated name is found only once
                // because it is removed from the old list after its first use.
                if (index != -1)
                {
                    newColumnList.Add(this.columnList[index]);
                    // Removing each match from the old list leaves only the columns that newOrder
                    // did not mention, and those get appended after it in their previous order.
                    this.columnList.RemoveAt(index);
                }
            }
            // Add the rest of the columns to the end of the list.
            newColumnList.InsertRange(newColumnList.Count, columnList);

            // Set the current column list.
            this.columnList = newColumnList;
            // Always returns true; names that are unknown or left out never cause a failure.
            return true;
        }

        /// <summary>
        /// Synchronizes the displayed columns with the list of available columns.
        /// </summary>
        /// <param name="availableColumns">list of columns that are still available.</param>
        /// <returns><b>true</b> is always returned.</returns>
        public Boolean SyncDisplayColWithAvailable(List<String> availableColumns)
        {
            // remove deleted columns
            List<String> removeColumns = new List<String>();
            // Names are collected first and hidden afterwards, because removing from columnList
            // while enumerating it would throw.
            foreach (ColumnObject obj in columnList)
            {
                if (!availableColumns.Contains(obj.colName))
                {
                    removeColumns.Add(obj.colName);
                }
            }
            foreach (String col in removeColumns)
            {
                HideColumn(col);
            }

            // add new columns at the end
            foreach (String col in availableColumns)
            {
                ColumnObject possibleAdd = new ColumnObject(col);
                if (!columnList.Contains(possibleAdd))
                {
                    // Newly available columns are added with width -1, at the end, in the order
                    // they appear in availableColumns.
                    columnList.Add(possibleAdd);
                }
            }

            return true;
        }

        /// <summary>
        /// Produces a more compact form of the display and available columns to be stored
        /// in the view state.
        /// </summary>
        /// <returns>
        /// A string representation of the current column state in a format suitable for
        /// storing in the view state.
        /// </returns>
        public String ToSerializedString()
        {
            StringBuilder result = new StringBuilder();
            Boolean isFirst = true;
            foreach (ColumnObject colObj in this.columnList)
            {
                if (isFirst)
                {
                    // Format: name:width entries joined by commas, e.g. "User:120,Date:-1". A name
                    // that contains ':' or ',' will not round-trip through FromSerializedString.
                    result.AppendFormat("{0}:{1}", colObj.colName, colObj.colWidth);
                    isFirst = false;
                }
                else
                {
                    result.AppendFormat(",{0}:{1}", colObj.colName, colObj.colWidth);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Fills this Object's member variables from a state serialized
        /// with <see cref="WebAuditReport.ReportGridColumnState.ToSerializedString"/>
        /// </summary>
        /// <param name="inString">string to deserialize.</param>
        /// <returns><b>true</b> if successful. <b>false</b> otherwise.</returns>
        public Boolean FromSerializedString(String inString)
        {
            Boolean result = false;
            // The list is cleared before the input is checked, so a null or empty string leaves
            // the state empty and returns false.
            this.columnList.Clear();

            if (String.IsNullOrEmpty(inString))
            {
                return false;
            }

            // The number separator.
            Char[] colon = { ':' };

            // The object separator.
            Char[] commas = { ',' };

            // Tokenize into database column entries.
            String[] tokens = inString.Split(commas);
            foreach (String each in tokens)
            {
                // Skip empty statements.
                if (String.IsNullOrEmpty(each))
                {
                    // This skips empty tokens left by doubled or trailing commas.
                    continue;
                }

                // Interpret the key and value.
                String[] element = each.Split(colon);

                // Length should be 2, otherwise the format is incorrect. <key,value> => pair.
                if (element.Length == 2)
                {
                    // Display column list.
                    this.columnList.Add(new ColumnObject(element[0], Int32.Parse(element[1])));
                    // Entries that do not split into exactly two parts are dropped quietly; a
                    // width that is not numeric makes Int32.Parse throw part way through, and the
                    // entries parsed before it stay in the list.
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a string of new display column indicies to be sent to the column chooser.
        /// any missing column ids should be hidden.
        /// </summary>
        /// <param name="colCollection"> the set of columns to set column indexes for. </param>
        /// <returns> A comma separated string of display column indicies.</returns>
        public String ToGridColumnDisplayOrder(GridColumnCollection colCollection)
        {
            // Displayed columns with no match in the grid collection are left out, so the result
            // can be shorter than columnList.
            List<Int32> newOrder = new List<Int32>(this.columnList.Count);
            foreach (ColumnObject colObj in this.columnList)
            {
                GridColumn tempColumn = colCollection[colObj.colName] as GridColumn;
                if (tempColumn != null)
                {
                    Int32 index = colCollection.IndexOf(tempColumn);
                    if (index >= 0)
                    {
                        newOrder.Add(index);
                    }
                }
            }
            StringBuilder sb = new StringBuilder();
            foreach (Int32 colOrder in newOrder)
            {
                // Every index gets a trailing comma, and the last one is cut off below; e.g.
                // indexes 3, 0, 5 give "3,0,5".
                sb.AppendFormat("{0},", colOrder);
            }
            if (sb.Length == 0)
            {
                return String.Empty;
            }
            return sb.Remove(sb.Length - 1, 1).ToString();
        }

        /// <summary>
        /// Sets the display columns to the current column widths.
        /// </summary>
        /// <param name="colCollection"> columns set to modify column widths for.</param>
        /// <returns><b>true</b> if successful, <b>false</b> otherwise.</returns>
        public bool SetGridColumnWidths(GridColumnCollection colCollection)
        {
            foreach (ColumnObject colObj in this.columnList)
            {
                GridColumn tempColumn = colCollection[colObj.colName] as GridColumn;
                // Widths of zero or less, including the -1 default, leave the grid's own width
                // unchanged.
                if (tempColumn != null && colObj.colWidth > 0)
                {
                    tempColumn.Width = colObj.colWidth;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a column to be displayed in the grid if it is not already displayed.
        /// </summary>
        /// <param name="colName">name of the column to show</param>
        /// <returns><b>true</b> if the list changed. In other words if the column was hidden.
        /// <b>false</b> if the column was already displayed.</returns>
        internal Boolean ShowColumn(String colName)
        {
            ColumnObject column = new ColumnObject(colName);
            if (!this.columnList.Contains(column))
            {
                // New columns always go at the end of the display order.
                this.columnList.Add(column);
                return true;
            }
            return false;
        }
    }
}
