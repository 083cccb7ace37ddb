/*
 * Checks how criteria turn operands into SQL with positional ? placeholders, while the bound
 * values collect in a dictionary the caller passes in. Several tests share one dictionary across
 * renders, so its values pile up in insertion order and are read back that way. The trustee tests
 * check that user names are written into the SQL as an IN list beside any bound operand.
 */
using System;
using System.Collections.Generic;
using WebAuditReport;
using Xunit;

namespace WebAuditReport.Tests
{
    public class CriteriaTests
    {
        /// <summary>
        /// Looks up the criterion for the type and renders it for the given column; the params
        /// array is copied into the List the renderer takes.
        /// </summary>
        private static string Render(CriterionType type, string field, Dictionary<string, object> qsp, params Operand[] operands)
        {
            return WholeCriteria.Find(type).RenderSQLString(field, new List<Operand>(operands), qsp);
        }

        [Fact]
        public void ComparisonsJoinOperandsAndNegate()
        {
            var qsp = new Dictionary<string, object>();
            // Operands of a plain comparison are joined with OR, each with its own placeholder.
            Assert.Equal("(entry_id < ? OR entry_id < ?)", Render(CriterionType.LESS_THAN, "entry_id", qsp, new Operand(1, "5"), new Operand(2, "9")));
            // A negated comparison wraps each operand in NOT and joins them with AND, so a row
            // matches only when it differs from every operand.
            Assert.Equal("(NOT (entry_id = ?) AND NOT (entry_id = ?))", Render(CriterionType.NOT_EQUAL_TO, "entry_id", qsp, new Operand(3, "7"), new Operand(4, "8")));
            Assert.Equal(new object[] { "5", "9", "7", "8" }, new List<object>(qsp.Values).ToArray());
            // An operand with an empty value yields no clause, just an empty string.
            Assert.Equal("", Render(CriterionType.EQUALS, "entry_id", qsp, new Operand(5, "")));
        }

        [Fact]
        public void EscapedLikeOperandUsesTheOracleEscapeCharacter()
        {
            var qsp = new Dictionary<string, object>();
            // With the escape flag set, each LIKE wildcard in the value gets a backtick before it
            // and the clause names that character in ESCAPE, so 50%_off matches literally.
            Assert.Equal("(NOT (entry_path LIKE ? ESCAPE '`'))", Render(CriterionType.UNLIKE, "entry_path", qsp, new Operand(1, "50%_off", true)));
            Assert.Equal("50`%`_off", qsp["param1"]);
            Assert.Equal("(entry_path LIKE ?)", Render(CriterionType.LIKE, "entry_path", qsp, new Operand(2, "%report%")));
            Assert.Equal("%report%", qsp["param2"]);
        }

        [Fact]
        public void HexFlagsUseBitandWithDecimalValues()
        {
            var qsp = new Dictionary<string, object>();
            // ALL_ON reads the operand as hex, so 1F becomes 31, and it is bound twice: the masked
            // column must equal the mask, meaning every bit of it is set.
            Assert.Equal("(BITAND(access_mask, ?) = ?)", Render(CriterionType.ALL_ON, "access_mask", qsp, new Operand(1, "1F")));
            Assert.Equal(new object[] { "31", "31" }, new List<object>(qsp.Values).ToArray());
        }

        [Fact]
        public void DateRangeKinds()
        {
            var qsp = new Dictionary<string, object>();
            // A RANGE interval has a start and an end and gives BETWEEN; an ENDING interval has
            // only an end and gives <=.
            var range = new ClientDateRangeObj { rangeType = "RANGE" };
            range.startTimeObj.isDateValid = range.startTimeObj.isTimeValid = true;
            range.startTimeObj.datetime = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Utc);
            range.endTimeObj.isDateValid = true;
            range.endTimeObj.date = new DateTime(2026, 3, 31, 0, 0, 0, DateTimeKind.Utc);
            var ending = new ClientDateRangeObj { rangeType = "ENDING" };
            ending.endTimeObj.isDateValid = true;
            ending.endTimeObj.date = new DateTime(2026, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            Assert.Equal("(event_time BETWEEN ? AND ? OR event_time <= ?)", Render(CriterionType.IN_DATE_RANGE, "event_time", qsp,
                new Operand(1, new Interval(range).Serialize()), new Operand(2, new Interval(ending).Serialize())));
            // The start keeps the hour of its datetime, while the date-only end renders as
            // midnight.
            Assert.Equal(new object[] { "2026-03-01 08:00:00", "2026-03-31 00:00:00", "2026-01-02 00:00:00" }, new List<object>(qsp.Values).ToArray());
        }

        [Fact]
        public void IntervalKeepsItsColumnWhenSerialized()
        {
            // The column name given to the interval must survive a serialize and deserialize round
            // trip.
            var interval = new Interval(new ClientDateRangeObj { rangeType = "BYAGE", ageInDays = 3 }, "startdate");
            Assert.Equal("startdate", Interval.Deserialize(interval.Serialize()).ColumnName);
        }

        [Fact]
        public void TrusteeCriteriaTakeTheirUsersAndNegate()
        {
            var p = WebSession.NewReport("crit-trustees", "Corporate");
            var user = new User("EXAMPLE\\bob");
            user.type = UserType.DOMAIN_USER;
            p.filteredUsers.Add(user);
            Criterion crit = p.criteria.FindCriterion("trustee", CriterionType.NOT_EQUAL_TO_TRUSTEE);
            // The criterion counts as in use only once it has an operand.
            Assert.False(crit.InUse);
            crit.AddOperand(new Operand(user.id, user.name));
            Assert.True(crit.InUse);

            var r = p.getRemotableOverallReportParams();
            // Two parts are joined with AND: an inline NOT IN list holding the user's name, and
            // the negated operand bound as param1.
            Assert.Equal("(NOT trustee IN ('EXAMPLE\\bob') AND (NOT (trustee = ?)))", r.CriteriaSql);
            Assert.Equal("EXAMPLE\\bob", r.CriteriaParameters["param1"]);
        }

        [Fact]
        public void TrusteeCriteriaOfOneTypeKeepTheirOwnUsers()
        {
            var alice = new User("EXAMPLE\\alice") { type = UserType.DOMAIN_USER };
            var bob = new User("EXAMPLE\\bob") { type = UserType.DOMAIN_USER };
            // Two criteria of the same type on different fields each list only their own selected
            // users.
            var byUser = new Criterion(CriterionType.LIKE_TRUSTEE, "trustee") { SelectedUsers = new List<User> { alice } };
            var byGroup = new Criterion(CriterionType.LIKE_TRUSTEE, "group_name") { SelectedUsers = new List<User> { bob } };
            var qsp = new Dictionary<string, object>();
            Assert.Equal("trustee IN ('EXAMPLE\\alice')", byUser.GetSqlClause(DisplayFilterType.NULL, qsp, "trustee"));
            Assert.Equal("group_name IN ('EXAMPLE\\bob')", byGroup.GetSqlClause(DisplayFilterType.NULL, qsp, "group_name"));
        }
    }
}
