/*
 * Column selection for a report. On every load, ColumnSelectionCtrl reads the report state kept in
 * the session under the page's report GUID and splits the available columns into a visible list
 * and a hidden list by selection. The host page must be an AuditPage, because its ReportGuid is
 * read through a cast.
 */
namespace WebAuditReport.ColumnSelection {
    using System;
    using System.Collections;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;


    public partial class ColumnSelectionDlg : System.Web.UI.UserControl {
        protected void Page_Load(object sender, EventArgs e) {

        }
    }
    
    public partial class ColumnSelectionCtrl : System.Web.UI.UserControl {

        protected void Page_Load(object sender, EventArgs e) {
            RegisterScript();
            PopulateColumns();
        }

        private void PopulateColumns()
        {
            // Both lists are rebuilt from session state on every load, postbacks included, so they
            // are emptied first.
            VisibleColumns.Items.Clear();
            HiddenColumns.Items.Clear();

            ReportState state = ReportState.Get(((WebAuditReport.AuditPage)(this.Page)).ReportGuid, this.Session);

            OverallReportParams param = state.Params;
            // The selected columns go to the visible list below.
            Hashtable oSelected = new Hashtable();
            // FieldIDs are used as set keys; Hashtable.Add throws if the selected columns repeat
            // an ID.
            foreach (DataField df in param.options.GetAllSelectedColumns())
            {
                oSelected.Add(df.FieldID, null);
            }

            // Items keep the order of the available columns. A selected column that is not
            // available appears in neither list.
            foreach (DataField df in param.options.GetAllAvailableColumns())
            {
                ListItem li = new ListItem(df.Name, df.FieldID);
                if (oSelected.ContainsKey(df.FieldID))
                {
                    VisibleColumns.Items.Add(li);
                }
                else
                {
                    HiddenColumns.Items.Add(li);
                }
            }            
        }



        private void BuildCheckboxes() {
            ReportState state = ReportState.Get(((WebAuditReport.AuditPage)(this.Page)).ReportGuid, this.Session);
            
            OverallReportParams param = state.Params;
            Hashtable oSelected = new Hashtable();
            foreach (DataField df in param.options.GetAllSelectedColumns()) {
                oSelected.Add(df.FieldID, null);
            }

            Hashtable oAvail = new Hashtable();
            foreach (DataField df in param.options.GetAllAvailableColumns()) {
                oAvail.Add(df.FieldID, null);
            }


            // Makes one check box per field, reusing an existing one with the same ID. The box is
            // checked when its field is selected and shown only when the field is available.
            foreach (DataField df in param.DataDescriptor.dfm) {
                CheckBox c = FindControl(df.FieldID) as CheckBox;
                if (c == null) {
                    c = new CheckBox();
                    c.Text = df.Name;
                    c.ID = df.FieldID;
                    Controls.Add(c);
                }
                c.Checked = oSelected.ContainsKey(df.FieldID);
                c.Visible = oAvail.ContainsKey(df.FieldID);
                
            }
        }


        void RegisterScript()
        {
            
        }
    }

}
