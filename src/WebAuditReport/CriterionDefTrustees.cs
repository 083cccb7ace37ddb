/*
 * Builds the SQL filter for a trustee criterion by joining the base criterion with an IN list of
 * selected accounts. Domain groups are expanded into their member accounts through the Active
 * Directory client. RenderSQLString renders the base part first, then the user list. SelectedUsers
 * has to be set before rendering, or only the base part is produced. InUse treats the criterion as
 * active when either part applies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Security.Principal;
using AuditRemoting;

namespace WebAuditReport
{
    [Serializable]
    public class CriterionDefTrustees : CriterionDef
    {
        /// <summary>
        /// This field is only set through the write-only SelectedUsers property; null and an empty
        /// list both give no IN clause.
        /// </summary>
        List<User> selectedUsers;

        public CriterionDefTrustees(CriterionType type, string name, string op, bool negate)
            : base(type, name, op, negate)
        {
        }

        public List<User> SelectedUsers
        {
            set
            {
                selectedUsers = value;
            }
        }

        private static string QuoteSqlString(string value)
        {
            // Quotes a value as an SQL literal by doubling embedded quotes, and null becomes '';
            // for example, O'Neil becomes 'O''Neil'.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        // Handles mapping from domain groups to users
        public string RenderUserList(string field)
        {
            StringBuilder sb = new StringBuilder();
            List<string> tokens = new List<string>();

            if (null != selectedUsers)
            {
                foreach (User u in selectedUsers)
                {
                    if (UserType.DOMAIN_GROUP == u.type)
                    {
                        // Each render makes one remote lookup per selected group, and only the
                        // members are added, each as Domain\AccountName, never the group name
                        // itself.
                        ADTrustee[] trustees = Client.GetActiveDirectory82().GetMembers(u.name);
                        foreach (ADTrustee trustee in trustees)
                        {
                            tokens.Add(QuoteSqlString(trustee.Domain + '\\' + trustee.AccountName));
                        }
                    }
                    else
                    {
                        tokens.Add(QuoteSqlString(u.name));
                    }
                }
            }

            // With no tokens the result is an empty string, which RenderSQLString treats as an
            // absent part; users a and b on field f with negate give NOT f IN ('a', 'b').
            if (tokens.Count > 0)
            {
                if (negate)
                {
                    // The field name is inserted as given, without quoting.
                    sb.AppendFormat("NOT {0} IN (", field);
                }
                else
                {
                    sb.AppendFormat("{0} IN (", field);
                }

                sb.Append(string.Join(", ", tokens.ToArray()));
                sb.Append(")");
            }

            return sb.ToString();
        }

        /// <summary>
        /// User list and base criteria are joined with OR, or with AND when the definition is
        /// negated, so a negated one keeps only rows that neither part matches; either part alone
        /// is returned unchanged, and both empty gives an empty string.
        /// </summary>
        public override string RenderSQLString(string field, List<Operand> operands,
            Dictionary<string, object> queryStringParameters)
        {
            string otherTokens = base.RenderSQLString(field, operands, queryStringParameters);
            string userSpecs = RenderUserList(field);

            StringBuilder sb = new StringBuilder(userSpecs);
            if (otherTokens.Length > 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(negate ? " AND " : " OR ");
                }

                sb.Append(otherTokens);
            }

            return sb.ToString();
        }

        public override bool InUse(List<Operand> operands)
        {
            // A non-empty user list alone is enough to make the criterion count as in use, even
            // when the base operands are not.
            return base.InUse(operands) || ((null != selectedUsers) && (selectedUsers.Count != 0));
        }
    }
}
