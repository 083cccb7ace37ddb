using System;
using System.Data;

namespace WebAuditReport
{
    /// <summary>
    /// The audit metadata of App_Data\webaudit.xml (tables Field, EventGroup and Event), read
    /// with the schema that the file itself implies.
    /// </summary>
    public class WebAuditDataSet : DataSet
    {
        public WebAuditDataSet()
            : base("WebAuditDataSet")
        {
        }
    }
}
