/*
 * Wraps a DataField with the view state a column picker needs: whether it is displayed, whether it
 * is selected, whether it is common, and its index in a parent group. The constructor seeds that
 * state from the field. InitGroupIndex is called afterwards to fill group_idx from an
 * EventGroupOption parent.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAuditReport.RemotingService;

namespace WebAuditReport
{
    public class ColumnOption
    {
        private DataField m_df;

        public DataField DataField
        {
            get { return this.m_df; }
        }

        public Boolean display;
        
        private Boolean m_selected;
        
        public bool selected
        {
            get { return m_selected; }
            set { m_selected = value; }
        }

        public string FieldID
        {
            get { return this.m_df.FieldID; }
        }

        public string FieldName
        {
            get { return this.m_df.Name; }
        }

        public string FieldDescription
        {
            get { return this.m_df.Description; }
        }

        private object parent;

        public ColumnOption(object parent, DataField df)
        {
            this.parent = parent;
            this.m_df = df;
            // Display starts from the field's viewable flag. df must not be null, because the
            // constructor reads it here.
            this.display = df.viewable;
            this.iscommon = false;
            this.group_idx = -1;
            this.selected = false;
        }

        public int group_idx;

        /// <summary>
        /// If the parent is not an EventGroupOption, group_idx keeps its initial -1. Otherwise it
        /// takes whatever FindOptionIndex returns for this field's id.
        /// </summary>
        public void InitGroupIndex()
        {
            EventGroupOption eg_parent = this.parent as EventGroupOption;
            if (eg_parent != null)
            {
                this.group_idx = eg_parent.FindOptionIndex(this.m_df.FieldID);
            }
        }

		public bool iscommon;
    }
}
