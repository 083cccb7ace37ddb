// Stands in for the audit server's remoting library (in-process, PostgreSQL): the getters hand
// out objects that do the work here instead of proxies to the audit server.

namespace AuditRemoting
{
    public static class Client
    {
        private static readonly ReportingObject reporting = new ReportingObject();
        private static readonly PrintableReportObject printable = new PrintableReportObject();
        private static readonly ChartControlObject chart = new ChartControlObject();
        private static readonly LoadPriorityObject loadPriority = new LoadPriorityObject();
        private static readonly ConfigurationObject configuration = new ConfigurationObject();
        private static readonly ReportConfiguration reportConfiguration = new ReportConfiguration();
        private static readonly ActiveDirectory activeDirectory = new ActiveDirectory();
        private static readonly TrusteePickerCtrlObject trusteePicker = new TrusteePickerCtrlObject();

        public static ReportingObject GetReportingObject()
        {
            return reporting;
        }

        public static PrintableReportObject GetPrintableReportObject()
        {
            return printable;
        }

        public static ChartControlObject GetChartControlObject()
        {
            return chart;
        }

        public static LoadPriorityObject GetLoadPriority()
        {
            return loadPriority;
        }

        public static ConfigurationObject GetConfiguration()
        {
            return configuration;
        }

        public static IReportConfig GetReportConfiguration()
        {
            return reportConfiguration;
        }

        public static IActiveDirectory GetActiveDirectory82()
        {
            return activeDirectory;
        }

        public static TrusteePickerCtrlObject GetTrusteePickerCtrlObject()
        {
            return trusteePicker;
        }
    }

    /// <summary>
    /// The server's configuration: the audit database is PostgreSQL standing in for Oracle, so
    /// the project writes Oracle SQL; help is not installed locally.
    /// </summary>
    public class ConfigurationObject
    {
        public DBMSType DbmsType
        {
            get { return DBMSType.DBMS_ORACLE; }
        }

        public bool UseLocalHelp
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The real server recounts a repository's summary statistics in the background and this
    /// asks it to do that one first. The stand-in keeps no statistics, so there is nothing to
    /// recount here.
    /// </summary>
    public class LoadPriorityObject
    {
        public void PrioritizeLoad(string repositoryName)
        {
        }
    }
}
