using System.IO;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.SessionState;
using WebAuditReport;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// A request of the given page and query with an in-process session, as the web
    /// application's pages and web service see it.
    /// </summary>
    static class WebSession
    {
        static WebSession()
        {
            // as the web application's: its base directory ends with a separator, and its settings
            // stay those of this test assembly's configuration although System.Web is loaded
            string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            ((System.AppDomainSetup)typeof(System.AppDomain).GetProperty("SetupInformationNoCopy",
                BindingFlags.NonPublic | BindingFlags.Instance).GetValue(System.AppDomain.CurrentDomain, null)).ApplicationBase = baseDirectory;
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object clientConfigSystem = configSystem.GetValue(null);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
            configSystem.SetValue(null, clientConfigSystem);
        }

        public static HttpSessionState Start(string query)
        {
            HttpContext context = new HttpContext(
                new HttpRequest("ReportMain.aspx", "http://localhost/WebAuditReport/ReportMain.aspx", query),
                new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            return context.Session;
        }

        /// <summary>
        /// A new report window on the repository, with the default columns selected.
        /// </summary>
        public static OverallReportParams NewReport(string guid, string repository)
        {
            HttpSessionState session = Start("repository=" + repository);
            ReportState.Reset(guid, session);
            OverallReportParams p = ReportState.Get(guid, session).Params;
            p.options[0].SelectAllAutoSelectedColumns();
            return p;
        }

        /// <summary>
        /// The members of the application's classes that the pages keep to themselves.
        /// </summary>
        public const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        public static void Set(Type type, object o, string field, object value)
        {
            type.GetField(field, Hidden).SetValue(o, value);
        }

        /// <summary>
        /// A page of the application on this request: a Page cannot be built outside a host (its
        /// constructor reads the web configuration), so its intrinsics are set by hand.
        /// </summary>
        public static T NewPage<T>(string guid) where T : AuditPage
        {
            T page = (T)FormatterServices.GetUninitializedObject(typeof(T));
            HttpContext context = HttpContext.Current;
            Set(typeof(Page), page, "_context", context);
            Set(typeof(Page), page, "_request", context.Request);
            Set(typeof(Page), page, "_response", context.Response);
            Set(typeof(Page), page, "_form", new HtmlForm());
            page.Page = page;
            if (guid != null)
                Set(typeof(AuditPage), page, "m_reportGuidControl", new HiddenField { Value = guid });
            return page;
        }
    }
}
