// Stands in for the audit server's remoting library (in-process, PostgreSQL): connections to the
// audit database and the pieces that turn the project's SQL into one PostgreSQL statement.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace AuditRemoting
{
    internal static class AuditDatabase
    {
        public const string ConnectionStringName = "AuditDatabase";

        private static readonly Regex Identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
        private static readonly Regex DefaultLiteral = new Regex("^(-?[0-9]+(\\.[0-9]+)?|N?'([^']|'')*')$");

        /// <summary>
        /// Opens a connection in UTC. With a repository, its schema (named like it) comes first
        /// on the search_path; an unknown repository is refused.
        /// </summary>
        public static NpgsqlConnection Open(string repositoryName)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionStringName];
            if (settings == null || string.IsNullOrEmpty(settings.ConnectionString))
            {
                throw new InvalidOperationException("The connection string \"" + ConnectionStringName + "\" is not configured.");
            }

            NpgsqlConnection connection = new NpgsqlConnection(settings.ConnectionString);
            connection.Open();
            try
            {
                using (NpgsqlCommand command = connection.CreateCommand())
                {
                    if (repositoryName == null)
                    {
                        command.CommandText = "SELECT set_config('TimeZone', 'UTC', false) IS NOT NULL";
                    }
                    else
                    {
                        command.CommandText = "SELECT set_config('TimeZone', 'UTC', false) IS NOT NULL"
                            + " AND set_config('search_path', quote_ident(@repository) || ', public', false) IS NOT NULL"
                            + " AND EXISTS (SELECT 1 FROM server.repositories WHERE name = @repository)";
                        command.Parameters.AddWithValue("repository", repositoryName);
                    }
                    if (!(bool)command.ExecuteScalar())
                    {
                        throw new ArgumentException("Unknown audit repository \"" + repositoryName + "\".", "repositoryName");
                    }
                }
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        /// <summary>Runs SQL of the stand-in's own on the server schema, one item per row.</summary>
        public static List<T> Query<T>(string sql, Func<IDataRecord, T> map, params NpgsqlParameter[] parameters)
        {
            List<T> result = new List<T>();
            using (NpgsqlConnection connection = Open(null))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(map(reader));
                    }
                }
            }
            return result;
        }

        public static string RepositoryOf(RemotableOverallReportParams p, string repositoryName)
        {
            string name = string.IsNullOrEmpty(repositoryName) ? p.RepositoryName : repositoryName;
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("No audit repository given.", "repositoryName");
            }
            return name;
        }

        /// <summary>
        /// The project's SQL with LEFT JOINs for the tables of the criteria fields (and of the
        /// extra fields) that it does not join yet, and the criteria ANDed to its WHERE clause;
        /// the criteria's "?" placeholders become parameters of the command.
        /// </summary>
        public static string Compose(NpgsqlCommand command, RemotableOverallReportParams p, string projectSql,
            params RemotableDataField[] extraFields)
        {
            List<RemotableDataField> fields = new List<RemotableDataField>();
            if (p.CriteriaFields != null)
            {
                fields.AddRange(p.CriteriaFields);
            }
            fields.AddRange(extraFields);

            int where = projectSql.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase);
            StringBuilder joins = new StringBuilder();
            foreach (RemotableDataField field in fields)
            {
                if (field == null)
                {
                    continue;
                }
                foreach (string table in field.Tables)
                {
                    string join = " JOIN " + CheckIdentifier(table) + " ";
                    if (table == "audit_event"
                        || projectSql.IndexOf(join, StringComparison.OrdinalIgnoreCase) >= 0
                        || joins.ToString().IndexOf(join, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        continue;
                    }
                    joins.AppendFormat(" LEFT JOIN {0} ON audit_event.event_id = {0}.event_id", table);
                }
            }

            string sql = where < 0 ? projectSql + joins : projectSql.Insert(where, joins.ToString());
            if (!string.IsNullOrEmpty(p.CriteriaSql) && p.CriteriaSql.Trim().Length > 0)
            {
                // Oracle's LIKE has no escape character unless the query names one; PostgreSQL's
                // default one is the backslash, which trustee names hold.
                string criteria = Regex.Replace(BindPlaceholders(command, p.CriteriaSql, p.CriteriaParameters),
                    @"LIKE (@p\d+)\b(?!\s*ESCAPE)", "LIKE $1 ESCAPE ''");
                sql += (where < 0 ? " WHERE (" : " AND (") + criteria + ")";
            }
            return sql;
        }

        /// <summary>
        /// Rewrites each "?" outside quotes into @p1, @p2, ... and binds the n-th to the n-th
        /// value (keys ordered "param1", "param2", ...) as text of unknown type.
        /// </summary>
        public static string BindPlaceholders(NpgsqlCommand command, string sql, Dictionary<string, object> parameters)
        {
            List<KeyValuePair<string, object>> values = parameters == null
                ? new List<KeyValuePair<string, object>>()
                : new List<KeyValuePair<string, object>>(parameters);
            values.Sort(delegate(KeyValuePair<string, object> a, KeyValuePair<string, object> b)
            {
                int c = KeyNumber(a.Key).CompareTo(KeyNumber(b.Key));
                return c != 0 ? c : string.CompareOrdinal(a.Key, b.Key);
            });

            StringBuilder sb = new StringBuilder();
            char quote = '\0';
            int n = 0;
            foreach (char c in sql)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    sb.Append(c);
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                    sb.Append(c);
                }
                else if (c == '?')
                {
                    if (n >= values.Count)
                    {
                        throw new ArgumentException("The criteria have more '?' placeholders than parameters.");
                    }
                    n++;
                    sb.Append("@p").Append(n);
                    NpgsqlParameter parameter = new NpgsqlParameter("p" + n, NpgsqlDbType.Unknown);
                    parameter.Value = ToText(values[n - 1].Value);
                    command.Parameters.Add(parameter);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static int KeyNumber(string key)
        {
            int i = key.Length;
            while (i > 0 && char.IsDigit(key[i - 1]))
            {
                i--;
            }
            int number;
            return i < key.Length && int.TryParse(key.Substring(i), out number) ? number : int.MaxValue;
        }

        private static object ToText(object value)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        /// <summary>
        /// The column of a field: an audit_event column when it names no table, table.field for
        /// one table, COALESCE(t1.field, t2.field, ...) for several.
        /// </summary>
        public static string Column(RemotableDataField field)
        {
            string id = CheckIdentifier(field.FieldId);
            if (field.Tables.Count == 0)
            {
                return "audit_event." + id;
            }
            List<string> columns = new List<string>();
            foreach (string table in field.Tables)
            {
                columns.Add(CheckIdentifier(table) + "." + id);
            }
            return columns.Count == 1 ? columns[0] : "COALESCE(" + string.Join(", ", columns.ToArray()) + ")";
        }

        /// <summary>COALESCE(column, default) with the project's literal; the column alone without one.</summary>
        public static string WithDefault(string column, string defaultLiteral)
        {
            if (string.IsNullOrEmpty(defaultLiteral))
            {
                return column;
            }
            if (!DefaultLiteral.IsMatch(defaultLiteral))
            {
                throw new ArgumentException("Not a default literal: " + defaultLiteral);
            }
            return "COALESCE(" + column + ", " + defaultLiteral + ")";
        }

        private static string CheckIdentifier(string name)
        {
            if (name == null || !Identifier.IsMatch(name))
            {
                throw new ArgumentException("Not a column or table name: " + name);
            }
            return name;
        }

        /// <summary>
        /// Reads all rows into a writable table (optionally without the cur_rank_ column).
        /// Timestamps are UTC; the columns keep the default DateTimeMode, so they read back with
        /// DateTimeKind.Unspecified and take whatever the caller writes into them unchanged.
        /// </summary>
        public static DataTable ReadTable(NpgsqlCommand command, bool dropRank)
        {
            DataTable table = new DataTable("report");
            table.Locale = CultureInfo.InvariantCulture;
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                List<int> sources = new List<int>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    if (!dropRank || !string.Equals(name, "cur_rank_", StringComparison.OrdinalIgnoreCase))
                    {
                        sources.Add(i);
                        table.Columns.Add(name, reader.GetFieldType(i));
                    }
                }
                while (reader.Read())
                {
                    object[] values = new object[sources.Count];
                    for (int j = 0; j < values.Length; j++)
                    {
                        values[j] = reader.GetValue(sources[j]);
                    }
                    table.Rows.Add(values);
                }
            }
            table.AcceptChanges();
            return table;
        }
    }
}
