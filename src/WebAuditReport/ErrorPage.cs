using System;

namespace WebAuditReport
{
    /// <summary>
    /// Error reporting for the pages and web services.
    /// </summary>
    public class ErrorPage : System.Web.UI.Page
    {
        /// <summary>
        /// Writes the exception, with its inner exceptions and stack traces, to the trace
        /// listeners. It does not handle the error: callers rethrow.
        /// </summary>
        public static void Log(Exception e)
        {
            if (e == null)
            {
                return;
            }
            // Page.Trace would hide the class, hence the full name.
            System.Diagnostics.Trace.TraceError("WebAuditReport: {0}", e);
        }
    }
}
