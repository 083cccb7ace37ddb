using System;
using System.Collections;
using System.Collections.Generic;

namespace WebAuditReport
{
    /// <summary>
    /// One event of an EventGroupOption: whether it is selected, and one column option per field
    /// of the event, kept for the life of the selection.
    /// </summary>
    public class EventOption
    {
        public EventGroupOption parent;
        public EventTypeInfo et;
        public bool selected;
        public List<ColumnOption> ColumnOptions = new List<ColumnOption>();

        public EventOption(EventGroupOption parent, EventTypeInfo et)
        {
            this.parent = parent;
            this.et = et;
            foreach (DataField df in et.fields)
                ColumnOptions.Add(new ColumnOption(this, df));
        }

        public int Count
        {
            get { return ColumnOptions.Count; }
        }

        public ColumnOption FindOption(string fieldId)
        {
            return ColumnOptions.Find(delegate(ColumnOption co) { return co.FieldID == fieldId; });
        }

        public void SelectAllCommons()
        {
            foreach (ColumnOption co in ColumnOptions)
                if (co.iscommon)
                    co.selected = true;
        }

        public void SelectAllColumns()
        {
            foreach (ColumnOption co in ColumnOptions)
                co.selected = true;
        }
    }

    /// <summary>
    /// The columns of a group that all events share.
    /// </summary>
    public class CommonOptions : IEnumerable<ColumnOption>
    {
        private List<ColumnOption> m_cols = new List<ColumnOption>();

        public CommonOptions(EventGroupOption owner)
        {
        }

        public void Reset(List<ColumnOption> cols)
        {
            m_cols = new List<ColumnOption>(cols);
        }

        public IEnumerator<ColumnOption> GetEnumerator()
        {
            return m_cols.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_cols.GetEnumerator();
        }
    }
}
