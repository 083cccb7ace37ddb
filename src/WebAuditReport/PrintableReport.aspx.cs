/*
 * Renders the current report as a standalone printable HTML page written straight to the response.
 * Page_Load asks the server to prioritize the selected repository and attaches the DataBinding
 * handler. CreateChildControls then calls DataBind, which runs that handler: it fetches the report
 * table, orders the selected columns, writes the header, criteria and one row per record, and ends
 * the response.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AuditRemoting;
using WebAuditReport.TimezoneConverter;
using WebAuditReport.Resources;
using QueryableDataCtrl = WebAuditReport.QueryableDataCtrl.QueryableDataCtrl;

namespace WebAuditReport
{
    public class PrintableReport : PrintablePage
    {
        protected HtmlForm form1;
        protected Table ResultTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Prioritize the background recalcuation for the summary stats count
            // of this audit repository
            Client.GetLoadPriority().PrioritizeLoad(param.SelAuditRepository);
            // The handler is attached here so that the DataBind in CreateChildControls triggers
            // it.
            ResultTable.DataBinding += new EventHandler(ResultTable_DataBinding);
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // This DataBind raises DataBinding, which produces the entire output and ends the
            // response.
            ResultTable.DataBind();
        }

        void ResultTable_DataBinding(object sender, EventArgs e)
        {
            // Discards anything already buffered, so only the printable HTML is sent.
            Response.Clear();

            DataTable report = Client.GetPrintableReportObject().GetPrintableReport(param.getRemotableOverallReportParams());
            if (report == null)
            {
                Response.Write(LocalizeStrings.SESSION_TIMEOUT);
                // Response.End stops the request here, so the code below never runs with a null
                // report.
                Response.End();
            }

            List<string> columnOrder = param.columnDisplayState.GetColumnOrder();
            List<DataField> sortedColumns = new List<DataField>();
            // Without a saved order the selection order is used. Otherwise, only ids that appear
            // in the saved order and match a selected column are kept, in the saved order; for
            // example, order [b,a] with selection [a,b,c] gives [b,a].
            if (null == columnOrder)
            {
                sortedColumns = param.options.GetAllSelectedColumns();
            }
            else
            {
                foreach (string s in columnOrder)
                {
                    foreach (DataField dField in param.options.GetAllSelectedColumns())
                    {
                        if (dField.FieldID == s)
                            sortedColumns.Add(dField);
                    }
                }
            }

            {
                string propName, result;
                // alter starts false, so the first data row gets class=Alt; it flips after every
                // row.
                bool alter = false;
                Response.Write("<html dir=\"" + lString.htmlDir + "\"><head><title>" + LocalizeStrings.PRINTABLE_TITLE + "</title>" +
                    @"
                            <STYLE type=""text/css"">

                            body{
                                font-family: Arial, Sans-Serif;
                            }

                            td{
	                            border: 1px solid #E6E6E6;
                            }

                            th{
	                            border: 1px solid #E6E6E6;
                            }

                            .Alt{
	                            background-color: #F6F6F8;
                            }
                            </STYLE>
                            </head><body>"
                );
                Response.Write(String.Format(LocalizeStrings.REPORT_GEN_TIME + " ", TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, DateTime.UtcNow).ToShortTimeString()));
                Response.Write(String.Format(LocalizeStrings.REPORT_TIMEZONE + "<br/>", TimeZoneHelper.GetTZDisplayString(param.TimezoneSettings)));
                // &nbsp; entities are turned back into plain spaces for this text line.
                Response.Write(String.Format("<b>" + LocalizeStrings.AVAILABLE_AUDIT_DATA + "</b> {0}.<br/>", QueryableDataCtrl.QueryableDataCtrl.GetListOfQuerableItems((AuditPage)Page).Replace("&nbsp;", " ")));
                Response.Write("<b>" + LocalizeStrings.SELECTED_EVENTS + ": </b>");
                Response.Write(this.GetEventList() + "<br/><br/>");
                Response.Write("<b>" + LocalizeStrings.QUERY_CRITERIA + ": </b>");
                Response.Write(this.GetCriteriaHTMLTable());
                Response.Write("<p/><table cellpadding=2 cellspacing=0>");

                Response.Write("<tr>");
                // The header and every data row both filter on ContainsColumn, so the header cells
                // stay aligned with the data cells.
                foreach (DataField dataField in sortedColumns)
                    if (param.columnDisplayState.ContainsColumn(dataField.FieldID))
                    {
                        propName = lString.localize("column_property_" + dataField.FieldID + "_name");
                        Response.Write(String.Format("<th>{0}</th>", Server.HtmlEncode(propName)));
                    }
                Response.Write("</tr>");

                foreach (DataRow r in report.Rows)
                {
                    Response.Write("<tr>");

                    foreach (DataField dataField in sortedColumns)
                    {
                        if (param.columnDisplayState.ContainsColumn(dataField.FieldID))
                        {
                            try
                            {
                                if (null != dataField && null != dataField.DisplayFilter)
                                {
                                    if (dataField.DisplayFilter.type == DisplayFilterType.AUTH_EVENT_SUBTYPE)
                                    {
                                        // The authentication subtype filter also needs the row's
                                        // event_type value to format the cell.
                                        result = ((AuthenticationEventSubTypeFilter)dataField.DisplayFilter).FormatForCSVForAuthSubType(this.param, 
                                            r[dataField.FieldID], r["event_type"].ToString()).ToString();
                                    }
                                    else
                                    {
                                        result = dataField.DisplayFilter.FormatForCSV(this.param, 
                                            r[dataField.FieldID]).ToString();
                                    }
                                }
                                else
                                {
                                    result = r[dataField.FieldID].ToString();
                                }

                                Response.Write(
                                String.Format("<td {1}>{0}</td>",
                                Server.HtmlEncode(result), alter ? "" : "class=Alt"));
                            }
                            catch (Exception)
                            {
                                // Any formatting failure, such as a missing column, writes an
                                // empty cell, so the row keeps its column count.
                                Response.Write("<td></td>");
                            }
                        }
                    }

                    alter = !alter;
                    Response.Write("</tr>");

                    //we can flush after each row since we just consume the back-end instantly
                    //reduces lag for the user
                    Response.Flush();
                }
                Response.Write("</table></body></html>");
                // Ends the response so that the page's normal rendering adds nothing after the
                // closing html tag.
                Response.End();
            }
        }
    }
}
