using System;
using System.Collections.Generic;
using System.Globalization;

namespace WebAuditReport
{
    /// <summary>
    /// The definition of one kind of criterion, shared by every criterion of that type (a trustee
    /// one is copied per criterion, since it holds the criterion's selected users): its
    /// resource name and the SQL format of one operand, e.g. "{0} &lt; {1}" where {0} is the
    /// field and {1} a positional "?" placeholder.
    /// </summary>
    [Serializable]
    public class CriterionDef
    {
        public readonly CriterionType type;
        public readonly string name;
        public readonly string op;
        public readonly bool negate;

        public CriterionDef(CriterionType type, string name, string op, bool negate)
        {
            this.type = type;
            this.name = name;
            this.op = op;
            this.negate = negate;
        }

        /// <summary>
        /// Joins the clauses of the operands that have a value: with OR, or with AND when the
        /// definition is negated. Empty when no operand has a value.
        /// </summary>
        public virtual string RenderSQLString(string field, List<Operand> operands,
            Dictionary<string, object> queryStringParameters)
        {
            List<string> clauses = new List<string>();
            foreach (Operand operand in operands)
                if (!string.IsNullOrEmpty(operand.val))
                    clauses.Add(RenderSQLWithOneOperand(field, operand, queryStringParameters));

            if (clauses.Count == 0)
                return string.Empty;
            return "(" + string.Join(negate ? " AND " : " OR ", clauses.ToArray()) + ")";
        }

        /// <summary>
        /// An operand to be escaped in a LIKE comparison has its wildcard characters escaped in
        /// the form the database understands.
        /// </summary>
        public virtual string RenderSQLWithOneOperand(string field, Operand operand,
            Dictionary<string, object> queryStringParameters)
        {
            if (!operand.escape || !op.Contains("LIKE"))
                return RenderSQLWithOneOperand(field, operand.val, queryStringParameters);
            if (RemotingInterface.DatabaseIsSQL)
                return RenderSQLWithOneOperand(field, StringUtil.SQLEscape(operand.val), queryStringParameters);
            return Render(field, StringUtil.OracleEscape(operand.val, StringUtil.EscapeCharacter),
                " ESCAPE '" + StringUtil.EscapeCharacter + "'", queryStringParameters);
        }

        public virtual string RenderSQLWithOneOperand(string field, string operand,
            Dictionary<string, object> queryStringParameters)
        {
            return Render(field, operand, string.Empty, queryStringParameters);
        }

        private string Render(string field, string operand, string suffix,
            Dictionary<string, object> queryStringParameters)
        {
            queryStringParameters.Add("param" + (queryStringParameters.Count + 1), operand);
            string clause = string.Format(op, field, "?") + suffix;
            return negate ? "NOT (" + clause + ")" : clause;
        }

        public virtual bool InUse(List<Operand> operands)
        {
            return operands.Count > 0;
        }
    }

    /// <summary>
    /// A date range criterion: each operand is a serialized Interval whose dates are UTC.
    /// </summary>
    [Serializable]
    public class CriterionDefDateRange : CriterionDef
    {
        public CriterionDefDateRange(CriterionType type, string name)
            : base(type, name, string.Empty, false)
        {
        }

        public override string RenderSQLWithOneOperand(string field, string operand,
            Dictionary<string, object> queryStringParameters)
        {
            Interval interval = Interval.Deserialize(operand);
            switch (interval.dro.rangeType)
            {
                case "BEGINNING":
                    return AddDate(field + " >= ?", interval.start, queryStringParameters);
                case "ENDING":
                    return AddDate(field + " <= ?", interval.end, queryStringParameters);
                case "BYAGE":
                    return AddDate(field + " >= ?", DateTime.UtcNow.AddDays(-interval.dro.ageInDays), queryStringParameters);
                default:
                    AddDate(null, interval.start, queryStringParameters);
                    return AddDate(field + " BETWEEN ? AND ?", interval.end, queryStringParameters);
            }
        }

        private static string AddDate(string clause, DateTime date, Dictionary<string, object> queryStringParameters)
        {
            queryStringParameters.Add("param" + (queryStringParameters.Count + 1),
                date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            return clause;
        }
    }
}
