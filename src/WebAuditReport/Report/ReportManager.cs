using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WebAuditReport.Report
{
    /// <summary>
    /// Saved report definitions, kept in App_Data\reports.xml: events, columns and their
    /// layout, criteria, date ranges, trustees, sort and page size of a report.
    /// </summary>
    public static class ReportManager
    {
        private static readonly object s_lock = new object();

        private static string StorePath
        {
            get { return Path.Combine(Global.AppPath, @"App_Data\reports.xml"); }
        }

        private static XmlDocument LoadStore()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(StorePath))
                doc.Load(StorePath);
            else
                doc.AppendChild(doc.CreateElement("reports"));
            return doc;
        }

        private static XmlElement FindReport(XmlDocument doc, string reportName)
        {
            foreach (XmlElement r in doc.DocumentElement.ChildNodes)
                if (r.GetAttribute("name") == reportName)
                    return r;
            return null;
        }

        /// <summary>
        /// False for an empty name, a name with markup or path characters, or a name already
        /// taken.
        /// </summary>
        public static bool Save_Report(string reportName, bool shared, OverallReportParams p, string owner)
        {
            if (string.IsNullOrEmpty(reportName) || reportName.Trim().Length == 0
                || reportName.IndexOfAny("<>&\"'\\/".ToCharArray()) >= 0)
                return false;

            lock (s_lock)
            {
                XmlDocument doc = LoadStore();
                if (FindReport(doc, reportName) != null)
                    return false;

                XmlElement r = doc.CreateElement("report");
                r.SetAttribute("name", reportName);
                r.SetAttribute("owner", owner);
                r.SetAttribute("shared", shared.ToString());
                r.SetAttribute("repository", p.SelAuditRepository);
                r.SetAttribute("pageSize", p.PageSize.ToString());
                r.SetAttribute("primarySort", p.PrimarySortColumn + " " + p.PrimarySortDir);
                r.SetAttribute("secondarySort", p.SecondarySortColumn + " " + p.SecondarySortDir);
                r.SetAttribute("layout", p.columnDisplayState.ToSerializedString());
                foreach (EventTypeInfo et in p.options.GetAllSelectedEvents())
                    AddItem(r, "event", et.type.ToString());
                foreach (DataField df in p.options.GetAllSelectedColumns())
                    AddItem(r, "column", df.FieldID);
                foreach (CriterionSet cset in p.criteria.csets)
                    foreach (Criterion c in cset)
                        foreach (Operand op in c.Operands)
                        {
                            XmlElement o = AddItem(r, "operand", op.val);
                            o.SetAttribute("field", cset.FieldID);
                            o.SetAttribute("type", c.CriterionType.ToString());
                            o.SetAttribute("id", op.id.ToString());
                            o.SetAttribute("escape", op.escape.ToString());
                        }
                foreach (Interval interval in p.selectedIntervals)
                    AddItem(r, "interval", interval.Serialize());
                foreach (User u in p.selectedUsers)
                    AddUser(r, "selectedUser", u);
                foreach (User u in p.filteredUsers)
                    AddUser(r, "filteredUser", u);
                doc.DocumentElement.AppendChild(r);
                doc.Save(StorePath);
            }
            return true;
        }

        private static XmlElement AddItem(XmlElement parent, string name, string value)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name);
            e.InnerText = value ?? string.Empty;
            parent.AppendChild(e);
            return e;
        }

        private static void AddUser(XmlElement parent, string name, User u)
        {
            XmlElement e = AddItem(parent, name, u.name);
            e.SetAttribute("id", u.id.ToString());
            e.SetAttribute("type", u.type.ToString());
        }
    }
}
