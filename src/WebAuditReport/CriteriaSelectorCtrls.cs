using System;

namespace WebAuditReport
{
    /// <summary>
    /// The column of a criterion being edited on CriteriaModify.aspx.
    /// </summary>
    public class ColumnSelectorCtrl : System.Web.UI.UserControl
    {
    }

    /// <summary>
    /// The predicate of a criterion being edited: the control lists the criteria of every
    /// constrainable column, each marked with its column.
    /// </summary>
    public class CriteriaSelectorCtrl : System.Web.UI.UserControl
    {
    }

    /// <summary>
    /// The operand of a criterion being edited, sent through the WS.Modify*Constraints calls.
    /// </summary>
    public class CriteriaOperandInputCtrl : System.Web.UI.UserControl
    {
    }
}
