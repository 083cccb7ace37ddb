/*
 * Saves and loads named report definitions as "report" elements under the root of one XML store
 * file, which is read in full on every call and, when saving, written back in full. Save_Report
 * puts scalar settings (owner, shared flag, repository, page size, sorts, layout) in attributes
 * and each list entry in its own child element. Load_Report reads those children back in document
 * order into an OverallReportParams the caller has just reset. IsVisible decides both which
 * reports Get_Report_List shows and which ones Load_Report accepts. One static lock covers every
 * load of the store.
 */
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
        /// <summary>
        /// Held across Save_Report's load, duplicate check, append and write, so two saves in this
        /// process can't both pass the name check or drop each other's report.
        /// </summary>
        private static readonly object s_lock = new object();

        private static string StorePath
        {
            get { return Path.Combine(Global.AppPath, @"App_Data\reports.xml"); }
        }

        private static XmlDocument LoadStore()
        {
            XmlDocument doc = new XmlDocument();
            // A missing file reads as an empty store holding only the root element; no file is
            // created until a save writes it.
            if (File.Exists(StorePath))
                doc.Load(StorePath);
            else
                doc.AppendChild(doc.CreateElement("reports"));
            return doc;
        }

        private static XmlElement FindReport(XmlDocument doc, string reportName)
        {
            // Takes the first match; == compares ordinally and case-sensitively, so "Daily" and
            // "daily" are different reports.
            foreach (XmlElement r in doc.DocumentElement.ChildNodes)
                if (r.GetAttribute("name") == reportName)
                    return r;
            return null;
        }

        /// <summary>
        /// False for an empty name, a name with one of the characters the user is told are
        /// illegal (/ \ : * ? " &lt; &gt; |), or a name already taken.
        /// </summary>
        public static bool Save_Report(string reportName, bool shared, OverallReportParams p, string owner)
        {
            // Names that are only whitespace are rejected, but an accepted name is stored
            // untrimmed, so " a" and "a" are two different names.
            if (string.IsNullOrEmpty(reportName) || reportName.Trim().Length == 0
                || reportName.IndexOfAny("/\\:*?\"<>|".ToCharArray()) >= 0)
                return false;

            lock (s_lock)
            {
                XmlDocument doc = LoadStore();
                // The check covers every stored report, not only those visible to this owner, so a
                // private name blocks that name for every other user too.
                if (FindReport(doc, reportName) != null)
                    return false;

                XmlElement r = doc.CreateElement("report");
                r.SetAttribute("name", reportName);
                r.SetAttribute("owner", owner);
                // Stored as "True" or "False", which bool.Parse in IsVisible reads back.
                r.SetAttribute("shared", shared.ToString());
                r.SetAttribute("repository", p.SelAuditRepository);
                r.SetAttribute("pageSize", p.PageSize.ToString());
                // An unset column or direction concatenates as an empty string; for example a null
                // column with "ASC" stores " ASC", which ReadSort turns back into null and "ASC".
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
                            // Each operand carries its column, criterion type, id and escape flag
                            // so Load_Report can find the same criterion again; criteria without
                            // operands leave nothing in the file.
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
                // Appended at the end, which is why Get_Report_List returns reports in save order.
                doc.DocumentElement.AppendChild(r);
                // Writes the whole document back, including every other report it just loaded.
                doc.Save(StorePath);
            }
            return true;
        }

        /// <summary>
        /// The saved reports the user owns or that are shared, as name and repository, in the
        /// order they were saved.
        /// </summary>
        public static List<KeyValuePair<string, string>> Get_Report_List(string user)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            lock (s_lock)
            {
                foreach (XmlElement r in LoadStore().DocumentElement.ChildNodes)
                    if (IsVisible(r, user))
                        list.Add(new KeyValuePair<string, string>(r.GetAttribute("name"), r.GetAttribute("repository")));
            }
            return list;
        }

        /// <summary>
        /// Applies a saved report to settings just reset for its repository
        /// (AuditPage.LoadResetSearchParams): its events, columns, criteria operands, intervals,
        /// trustees, column layout, sort and page size. False when the user may see no report of
        /// that name.
        /// </summary>
        public static bool Load_Report(string reportName, string user, OverallReportParams p)
        {
            XmlElement r;
            lock (s_lock)
            {
                // Only the file read needs the lock: LoadStore builds a new XmlDocument on every
                // call, so the element read below belongs to this call alone.
                r = FindReport(LoadStore(), reportName);
            }
            // An unknown name and a report the user can't see both give false, so the caller can't
            // tell them apart.
            if (r == null || !IsVisible(r, user))
                return false;

            // Page size, sorts and layout are overwritten, while events, columns, operands,
            // intervals and users are only added or set to selected. Settings left over from
            // before would stay, which is why p must be freshly reset.
            p.PageSize = int.Parse(r.GetAttribute("pageSize"));
            ReadSort(r.GetAttribute("primarySort"), out p.PrimarySortColumn, out p.PrimarySortDir);
            ReadSort(r.GetAttribute("secondarySort"), out p.SecondarySortColumn, out p.SecondarySortDir);
            p.columnDisplayState.FromSerializedString(r.GetAttribute("layout"));
            foreach (XmlElement e in r.ChildNodes)
            {
                string value = e.InnerText;
                switch (e.Name)
                {
                    case "event":
                        // The saved EventType name is offered to every group; each group that
                        // finds it marks it selected, and names that no group knows are ignored.
                        foreach (EventGroupOption g in p.options)
                        {
                            EventOption eo = g.FindEvent(value);
                            if (eo != null)
                                eo.selected = true;
                        }
                        break;
                    case "column":
                        // as WS.StoreSelectedColumns selects a column
                        foreach (EventGroupOption g in p.options)
                        {
                            // Searches both the group's own options and its commons, in every
                            // group, so a column listed in several groups is selected in each of
                            // them.
                            foreach (ColumnOption co in g.options)
                                if (co.FieldID == value)
                                    co.selected = true;
                            foreach (ColumnOption co in g.commons)
                                if (co.FieldID == value)
                                    co.selected = true;
                        }
                        break;
                    case "operand":
                        // Parses the type name that Save_Report wrote with ToString; the operand
                        // is rebuilt with its saved id, value and escape flag.
                        CriterionType type = (CriterionType)Enum.Parse(typeof(CriterionType), e.GetAttribute("type"));
                        p.criteria.FindCriterion(e.GetAttribute("field"), type).AddOperand(
                            new Operand(int.Parse(e.GetAttribute("id")), value, bool.Parse(e.GetAttribute("escape"))));
                        break;
                    case "interval":
                        p.selectedIntervals.Add(Interval.Deserialize(value));
                        break;
                    case "selectedUser":
                        p.selectedUsers.Add(ReadUser(e));
                        break;
                    case "filteredUser":
                        p.filteredUsers.Add(ReadUser(e));
                        break;
                }
            }
            return true;
        }

        private static bool IsVisible(XmlElement r, string user)
        {
            // A null user is compared as the empty string; a shared report is visible to every
            // user.
            return r.GetAttribute("owner") == (user ?? string.Empty) || bool.Parse(r.GetAttribute("shared"));
        }

        /// <summary>
        /// "column dir" as Save_Report writes it; an unset sort reads back as null.
        /// </summary>
        private static void ReadSort(string sort, out string column, out string dir)
        {
            // For example "Time DESC" gives "Time" and "DESC", and " " (nothing set) gives null
            // for both.
            string[] parts = sort.Split(' ');
            column = parts[0].Length > 0 ? parts[0] : null;
            dir = parts[1].Length > 0 ? parts[1] : null;
        }

        private static User ReadUser(XmlElement e)
        {
            // Reverses AddUser: the name comes from the element text, the id and type from its
            // attributes.
            User u = new User(e.InnerText, int.Parse(e.GetAttribute("id")));
            u.type = (UserType)Enum.Parse(typeof(UserType), e.GetAttribute("type"));
            return u;
        }

        private static XmlElement AddItem(XmlElement parent, string name, string value)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name);
            // A null value is stored as empty text and so loads back as "", not as null.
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
