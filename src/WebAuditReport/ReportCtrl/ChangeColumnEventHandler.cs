/*
 * Signature for events that name a column.
 */
namespace WebAuditReport.ReportCtrl {
    public delegate void ChangeColumnEventHandler(object sender, string ColumnName);
}
