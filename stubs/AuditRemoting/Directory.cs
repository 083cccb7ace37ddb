// Stands in for the audit server's remoting library (in-process, PostgreSQL): repositories and
// their trustees, the directory (domains, users, groups) and the repositories' own users, all
// read from the schema "server" of the audit database.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace AuditRemoting
{
    public interface IReportConfig
    {
        IEnumerable<ConfigInfo> GetAllRepositories();

        IEnumerable<TrusteeInfo> GetAllowedTrustees(string repositoryName);

        IEnumerable<TrusteeInfo> GetDeniedTrustees(string repositoryName);
    }

    public interface IActiveDirectory
    {
        List<string> GetDomainList();

        List<Dictionary<string, object>> SearchByString(string domain, bool searchUsers, bool searchGroups, string searchString);

        ADTrustee[] GetMembers(string groupName);
    }

    public class ReportConfiguration : IReportConfig
    {
        public IEnumerable<ConfigInfo> GetAllRepositories()
        {
            return AuditDatabase.Query("SELECT name FROM server.repositories ORDER BY name", delegate(IDataRecord r)
            {
                ConfigInfo config = new ConfigInfo();
                config.LfInfo.RepositoryName = r.GetString(0);
                return config;
            });
        }

        public IEnumerable<TrusteeInfo> GetAllowedTrustees(string repositoryName)
        {
            return Trustees(repositoryName, true);
        }

        public IEnumerable<TrusteeInfo> GetDeniedTrustees(string repositoryName)
        {
            return Trustees(repositoryName, false);
        }

        private static List<TrusteeInfo> Trustees(string repositoryName, bool allowed)
        {
            return AuditDatabase.Query(
                "SELECT domain, trustee_name, is_user FROM server.repository_trustees"
                + " WHERE repository = @repository AND allowed = @allowed ORDER BY is_user, domain, trustee_name",
                delegate(IDataRecord r)
                {
                    TrusteeInfo trustee = new TrusteeInfo();
                    trustee.Domain = r.GetString(0);
                    trustee.TrusteeName = r.GetString(1);
                    trustee.isUser = r.GetBoolean(2);
                    return trustee;
                },
                new NpgsqlParameter("repository", repositoryName ?? string.Empty),
                new NpgsqlParameter("allowed", allowed));
        }
    }

    public class ActiveDirectory : IActiveDirectory
    {
        public List<string> GetDomainList()
        {
            return AuditDatabase.Query("SELECT name FROM server.domains ORDER BY name", delegate(IDataRecord r)
            {
                return r.GetString(0);
            });
        }

        /// <summary>
        /// Users and/or groups of the domain (all domains when none is given) whose name or display
        /// name contains the text, or whose login DOMAIN\name does when the text has a backslash;
        /// case is ignored and empty text matches all.
        /// </summary>
        public List<Dictionary<string, object>> SearchByString(string domain, bool searchUsers, bool searchGroups, string searchString)
        {
            return AuditDatabase.Query(
                @"SELECT a.domain, a.account, a.display_name, a.is_user, a.disabled, d.sid || '-' || a.rid, d.dns_name
                  FROM server.accounts a JOIN server.domains d ON d.name = a.domain
                  WHERE (@domain = '' OR upper(a.domain) = upper(@domain))
                    AND ((a.is_user AND @users) OR (NOT a.is_user AND @groups))
                    AND (strpos(lower(a.account), lower(@text)) > 0
                      OR strpos(lower(a.display_name), lower(@text)) > 0
                      OR (strpos(@text, '\') > 0 AND strpos(lower(a.domain || '\' || a.account), lower(@text)) > 0))
                  ORDER BY a.domain, a.is_user, lower(a.account)",
                delegate(IDataRecord r)
                {
                    string login = r.GetString(0) + "\\" + r.GetString(1);
                    string dn = "CN=" + r.GetString(2) + ",CN=Users,DC=" + r.GetString(6).Replace(".", ",DC=");
                    Dictionary<string, object> entry = new Dictionary<string, object>();
                    entry["Path"] = "LDAP://" + r.GetString(6) + "/" + dn;
                    entry["DN"] = dn;
                    entry["DisplayName"] = r.GetString(2);
                    entry["LoginName"] = login;
                    entry["TrusteeID"] = r.GetString(5);
                    entry["Name"] = login;
                    entry["isUser"] = r.GetBoolean(3);
                    entry["isDisabled"] = r.GetBoolean(4);
                    return entry;
                },
                new NpgsqlParameter("domain", domain ?? string.Empty),
                new NpgsqlParameter("users", searchUsers),
                new NpgsqlParameter("groups", searchGroups),
                new NpgsqlParameter("text", searchString ?? string.Empty));
        }

        /// <summary>The members of "DOMAIN\group" or of "group" (in any domain).</summary>
        public ADTrustee[] GetMembers(string groupName)
        {
            string name = groupName ?? string.Empty;
            int slash = name.IndexOf('\\');
            return AuditDatabase.Query(
                @"SELECT member_domain, member_account FROM server.memberships
                  WHERE upper(group_name) = upper(@group) AND (@domain = '' OR upper(domain) = upper(@domain))
                  ORDER BY member_domain, lower(member_account)",
                delegate(IDataRecord r)
                {
                    ADTrustee trustee = new ADTrustee();
                    trustee.Domain = r.GetString(0);
                    trustee.AccountName = r.GetString(1);
                    return trustee;
                },
                new NpgsqlParameter("group", slash < 0 ? name : name.Substring(slash + 1)),
                new NpgsqlParameter("domain", slash < 0 ? string.Empty : name.Substring(0, slash))).ToArray();
        }
    }

    public class TrusteePickerCtrlObject
    {
        /// <summary>
        /// The repository's own users (userGroup "Users"; "Groups" for its groups) whose name
        /// contains the text, ignoring case, in a string column "trustee".
        /// </summary>
        public DataTable FillLFUsers(string repositoryName, string searchString, string userGroup)
        {
            DataTable table = new DataTable("users");
            table.Columns.Add("trustee", typeof(string));
            List<string> names = AuditDatabase.Query(
                @"SELECT user_name FROM server.repository_users
                  WHERE repository = @repository AND (@kind = '' OR user_group = @kind)
                    AND strpos(lower(user_name), lower(@text)) > 0
                  ORDER BY lower(user_name)",
                delegate(IDataRecord r)
                {
                    return r.GetString(0);
                },
                new NpgsqlParameter("repository", repositoryName ?? string.Empty),
                new NpgsqlParameter("kind", userGroup ?? string.Empty),
                new NpgsqlParameter("text", searchString ?? string.Empty));
            foreach (string name in names)
            {
                table.Rows.Add(name);
            }
            return table;
        }
    }
}
