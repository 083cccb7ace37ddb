/*
 * Exposes script-callable web methods that let the browser read and edit one report's settings,
 * which live in session state and are fetched on each call with ReportState.Get(reportGuid,
 * Session).Params; pane sizes use ReportUI instead. Callers change filter criteria, date-range
 * intervals, trustee lists, selected events, column visibility, order and width, timezone settings
 * and chart choices, and read back the current filters. Date ranges take two paths:
 * ModifyDateRangeConstraints converts client values to UTC and keeps an Interval in
 * selectedIntervals, then SyncAdvancedDateSetting serializes each interval into the IN_DATE_RANGE
 * operands. GetAllConstraints deserializes those operands and converts them back for display. Most
 * methods log any exception through LogError and rethrow it, so the client call still fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.Mail;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.XPath;
using WebAuditConfig;
using WebAuditReport.QueryableDataCtrl;
using WebAuditReport.Report;
using WebAuditReport.TimezoneConverter;

namespace WebAuditReport
{
    //Namespace to encapsulate all webservice related utility functions
    [ScriptService()]
    [WebService(Namespace = "http://tempuri.org/")]
    [GenerateScriptType(typeof(ClientDateTimeObj))]
    [GenerateScriptType(typeof(ClientDateRangeObj))]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WS : System.Web.Services.WebService
    {


        // helper function since JavascriptSerializer throws exception on property name 
        // with new
        class CriterionInfo
        {
            public string text;
            public string id;
            public string imageUrl;
            public string value;
            public string type;
        }

        class DataFieldInfo
        {
            public string id;
            public string name;
        }

        /// <summary>
        /// Every catch block here calls this and then uses a bare throw, which keeps the original
        /// stack trace for the script caller.
        /// </summary>
        static void LogError(Exception e)
        {
            ErrorPage.Log(e);
        }

        /// <summary>
        /// EnableSession is required on each of these methods because the report state is read from
        /// Session. Builds a flat list of DataFilterObj from every in-use criterion of every in-use
        /// criterion set; criteria that are not InUse contribute nothing. A non-date criterion
        /// gives one entry carrying all its operands, while a DATETIME criterion gives one entry
        /// per operand, each holding the interval and the operand id.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public ArrayList GetAllConstraints(string reportGuid)
        {
            try
            {
                ArrayList retObj = new ArrayList();
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;

            
                foreach (CriterionSet cset in rData.criteria.csets)
                {
                    if (cset.isInUse())
                    {
                        foreach (Criterion crit in cset)
                        {
                            // One filter per criterion; for DATETIME fields it serves only as a
                            // template that is copied once per operand below.
                            DataFilterObj filter = new DataFilterObj();
                            filter.colId = cset.FieldID;
                            filter.colDisplayName = cset.FieldName;
                            if (crit.InUse)
                            {
                                filter.predDisplayName = lString.localize(crit.Name);
                                filter.predId = crit.CriterionType.ToString();
                                string value = String.Empty;
                                foreach (Operand operand in crit.Operands)
                                {
                                    string val = operand.val;
                                    if (cset.FieldType == DataFieldType.DATETIME)
                                    {

                                        // The operand value holds a serialized Interval. The three
                                        // time-stamp columns are converted from UTC into the
                                        // display timezone; other date columns only get their Kind
                                        // set and keep their stored clock values.
                                        Interval timeInterval = Interval.Deserialize(val);
                                        if ((cset.FieldID == "event_time") || (cset.FieldID == "startdate") || (cset.FieldID == "enddate"))
                                            serverToClientTranslation(ref timeInterval.dro, reportGuid);
                                        else
                                            serverToClientTranslationDateOnly(ref timeInterval.dro, reportGuid);
                                        // Each interval entry carries two operands, the range
                                        // object and then the operand id, so the client can refer
                                        // back to that operand when it edits or removes the range.
                                        filter.operands.Add(timeInterval.dro);
                                        filter.operands.Add(operand.id);
                                        // The copy constructor puts the operands into a new list,
                                        // so clearing the template afterwards leaves the added
                                        // entry intact and lets the next operand start from an
                                        // empty list.
                                        retObj.Add(new DataFilterObj(filter));
                                        filter.operands.Clear();

                                    }
                                    else
                                        if (cset.FieldID == "prop_data")
                                        {
                                            // The rewritten value goes into operandCopy, which is
                                            // what the filter receives; operand itself is not
                                            // assigned.
                                            Operand operandCopy = new Operand(operand);

                                            if (crit.CriterionType == CriterionType.LIKE || crit.CriterionType == CriterionType.UNLIKE)
                                            {
                                                // the LIKE operator for property data is LIKE %[]%
                                                // to do that it has to take the property value 
                                                // inside template and then wrap it inside % %
                                                // then wrap all them inside [ ]
                                                String[] values = operandCopy.val.Split(new char[] { ';' });
                                                // Split always returns at least one element, so this
                                                // branch runs for any value. Each ';'-separated
                                                // piece loses one leading and one trailing '%', and
                                                // the pieces are joined again with ';': "%abc%;%de%"
                                                // becomes "abc;de", and "%%x%%" becomes "%x%".
                                                if (values.Length > 0)
                                                {
                                                    operandCopy.val = "";
                                                    if (values[0].IndexOf('%') == 0) values[0] = values[0].Substring(1);
                                                    // An empty piece, as from "" or a lone "%", has no
                                                    // trailing '%' and stays empty.
                                                    if (values[0].EndsWith("%"))
                                                        values[0] = values[0].Substring(0, values[0].Length - 1);
                                                    operandCopy.val += values[0];
                                                    // Pieces after the first are trimmed the same way
                                                    // and re-joined with ';', so the piece count and
                                                    // order are unchanged.
                                                    for (int i = 1; i < values.Length; i++)
                                                    {
                                                        if (values[i].IndexOf('%') == 0) values[i] = values[i].Substring(1);
                                                        if (values[i].EndsWith("%"))
                                                            values[i] = values[i].Substring(0, values[i].Length - 1);
                                                        operandCopy.val += ";" + values[i];
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                // For other predicates on prop_data, the stored
                                                // value is passed through
                                                // StringUtil.ExtractSerializedFieldData and the
                                                // result is what the client sees.
                                                operandCopy.val = StringUtil.ExtractSerializedFieldData(operandCopy.val);
                                            }

                                            filter.operands.Add(operandCopy);
                                        }
                                        else
                                        {
                                            // Null or empty operand values are dropped, so such a
                                            // criterion can still appear below with an empty
                                            // operand list.
                                            if (!String.IsNullOrEmpty(val))
                                            {
                                                filter.operands.Add(operand);
                                            }

                                        }
                                }
                                // DATETIME entries were already added one per operand inside the
                                // loop; adding the template too would give an extra entry.
                                if (cset.FieldType != DataFieldType.DATETIME)
                                    retObj.Add(filter);
                            }
                        }
                    }
                }
                // Returned as an ArrayList of DataFilterObj; the script service serializes their
                // public fields for the client.
                return retObj;
            }
            catch (Exception exception)
            {
                LogError(exception);
                throw;
            }

        }

        /// <summary>
        /// Applies an add, modify or remove of one date-range node, identified by nodeID, and then
        /// resynchronizes the criteria. "add" and "modify" share one path: an existing interval
        /// with the same uid is replaced, so the node moves to the end of selectedIntervals. Any
        /// other cmd changes nothing but still runs the sync and returns true.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool ModifyDateRangeConstraints(string reportGuid, string cmd,
        string column, string predicate, int nodeID, ClientDateRangeObj dateRangeObj)
        {
            try
            {
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;
                switch (cmd)
                {
                    case ("add"):
                    case ("modify"):
                        // Only these three columns are converted from display time to UTC; other
                        // date columns keep the client values as sent.
                        if ((column == "event_time") || (column == "startdate") || (column == "enddate"))
                            clientToServerTranslation(ref dateRangeObj, reportGuid);
                        Interval timeInterval = new Interval(dateRangeObj, column);
                        timeInterval.uid = nodeID;
                        // At most one interval with this uid is removed before the new one is
                        // appended, which keeps uids unique as long as they were unique before.
                        if (param.selectedIntervals.FindIndex(u => u.uid == nodeID) != -1)
                            param.selectedIntervals.RemoveAt(param.selectedIntervals.FindIndex(u => u.uid == nodeID));
                        param.selectedIntervals.Add(timeInterval);
                        break;
                    case ("remove"):
                        int index = param.selectedIntervals.FindIndex(u => u.uid == nodeID);
                        if (index != -1)
                        {
                            // Find returns null for an unknown column; such an interval has no
                            // criterion to clear, as SyncAdvancedDateSetting skips it too.
                            CriterionSet set = param.criteria.Find(param.selectedIntervals[index].ColumnName);
                            // Clearing removes every IN_DATE_RANGE operand for that column, not
                            // only this node's; the SyncAdvancedDateSetting call after the switch
                            // writes back one operand per interval still listed. With intervals 1
                            // and 2 on event_time, removing 1 clears both operands, drops interval
                            // 1, and the sync re-adds the operand for 2.
                            Criterion dateRangeCrit = set == null ? null : set.Find(CriterionType.IN_DATE_RANGE);
                            if (dateRangeCrit != null)
                                dateRangeCrit.ClearOperands();
                            param.selectedIntervals.RemoveAt(index);
                        }
                        break;
                }
                // Runs after every command so the IN_DATE_RANGE operands match selectedIntervals
                // again.
                SyncAdvancedDateSetting(reportGuid);
                return true;
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }
        // make a datarange constraint out of TimeIntervalObjs
        void SyncAdvancedDateSetting(string reportGuid)
        {
            try
            {
                // Walks selectedIntervals in order; an interval whose column has no criterion set
                // or no IN_DATE_RANGE criterion is skipped. Otherwise its serialized form becomes
                // an operand that replaces the one with the same id or is appended, so repeated
                // syncs do not pile up operands.
                int si = 0;
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;

                foreach (Interval timeInterval in param.selectedIntervals)
                {
                    CriterionSet set = param.criteria.Find(timeInterval.ColumnName);
                    if (set != null)
                    {
                        Criterion dateRangeCrit = set.Find(CriterionType.IN_DATE_RANGE);
                        if (dateRangeCrit != null)
                        {
                            Operand op = new Operand(timeInterval.uid, timeInterval.Serialize());
                            // si is recomputed for every interval, so the value left from the
                            // previous interval never matters.
                            si = dateRangeCrit.Operands.FindIndex(delegate(Operand o) { return o.id == op.id; });
                            if (si < 0) dateRangeCrit.AddOperand(op);
                            else dateRangeCrit.Operands[si] = op;
                        }

                    }
                }

            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }
        //this function needs to convert the ClientDateRangeObj to use the server time instead of client time
        void clientToServerTranslation(ref ClientDateRangeObj inVal, string reportGuid)
        {
            try
            {
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;
                // Each of the six DateTime fields gets the same three steps: label the client
                // value Utc without shifting its clock time, convert it from the display timezone
                // to UTC with the report's TimezoneSettings, then label the result Utc again so
                // its Kind is fixed whatever the helper returns.
                inVal.startTimeObj.date              = DateTime.SpecifyKind(inVal.startTimeObj.date, DateTimeKind.Utc);
                inVal.startTimeObj.date              = TimeZoneHelper.ConvertDisplayToUTC(param.TimezoneSettings, inVal.startTimeObj.date);
                inVal.startTimeObj.date              = DateTime.SpecifyKind(inVal.startTimeObj.date, DateTimeKind.Utc);
                inVal.startTimeObj.datetime          = DateTime.SpecifyKind(inVal.startTimeObj.datetime, DateTimeKind.Utc);
                inVal.startTimeObj.datetime          = TimeZoneHelper.ConvertDisplayToUTC(param.TimezoneSettings, inVal.startTimeObj.datetime);
                inVal.startTimeObj.datetime          = DateTime.SpecifyKind(inVal.startTimeObj.datetime, DateTimeKind.Utc);
                inVal.startTimeObj.time              = DateTime.SpecifyKind(inVal.startTimeObj.time, DateTimeKind.Utc);
                inVal.startTimeObj.time              = TimeZoneHelper.ConvertDisplayToUTC(param.TimezoneSettings, inVal.startTimeObj.time);
                inVal.startTimeObj.time              = DateTime.SpecifyKind(inVal.startTimeObj.time, DateTimeKind.Utc);
                inVal.endTimeObj.date                = DateTime.SpecifyKind(inVal.endTimeObj.date, DateTimeKind.Utc);
                inVal.endTimeObj.date                = TimeZoneHelper.ConvertDisplayToUTC(param.TimezoneSettings, inVal.endTimeObj.date);
                inVal.endTimeObj.date                = DateTime.SpecifyKind(inVal.endTimeObj.date, DateTimeKind.Utc);
                inVal.endTimeObj.datetime            = DateTime.SpecifyKind(inVal.endTimeObj.datetime, DateTimeKind.Utc);
                inVal.endTimeObj.datetime            = TimeZoneHelper.ConvertDisplayToUTC(param.TimezoneSettings, inVal.endTimeObj.datetime);
                inVal.endTimeObj.datetime            = DateTime.SpecifyKind(inVal.endTimeObj.datetime, DateTimeKind.Utc);
                inVal.endTimeObj.time                = DateTime.SpecifyKind(inVal.endTimeObj.time, DateTimeKind.Utc);
                inVal.endTimeObj.time                = TimeZoneHelper.ConvertDisplayToUTC(param.TimezoneSettings, inVal.endTimeObj.time);
                inVal.endTimeObj.time                = DateTime.SpecifyKind(inVal.endTimeObj.time, DateTimeKind.Utc);               
                // The copy runs after conversion, so for an "ENDING" range the end takes the
                // already converted start values.
                if (inVal.rangeType == "ENDING")
                {
                    inVal.endTimeObj = inVal.startTimeObj;
                }
                // An end with a date but no time is widened to the last second of that day:
                // datetime becomes date plus one day minus one second, so a converted date at
                // midnight gives 23:59:59 on that date. These fill values are computed after
                // conversion and are not converted themselves.
                if (inVal.endTimeObj.isDateValid && (!inVal.endTimeObj.isTimeValid))
                {
                    inVal.endTimeObj.isTimeValid = true;
                    inVal.endTimeObj.datetime = inVal.endTimeObj.date;
                    inVal.endTimeObj.datetime = inVal.endTimeObj.datetime.AddDays(1);
                    inVal.endTimeObj.datetime = inVal.endTimeObj.datetime.AddSeconds(-1);
                    // The time field is built from the server's current local date, giving
                    // 23:59:59 today, and timeString holds it formatted with the current culture's
                    // long time pattern.
                    inVal.endTimeObj.time = System.DateTime.Now.Date;
                    inVal.endTimeObj.time = inVal.endTimeObj.time.AddDays(1);
                    inVal.endTimeObj.time = inVal.endTimeObj.time.AddSeconds(-1);
                    inVal.endTimeObj.timeString = inVal.endTimeObj.time.ToLongTimeString();
                }


            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }
        /// <summary>
        /// Reverses the display-to-UTC step for output: each of the six fields is converted from
        /// UTC to the display timezone with the report's TimezoneSettings and labeled Local. It
        /// does not undo the "ENDING" copy or the end-of-day fill done on input.
        /// </summary>
        void serverToClientTranslation(ref ClientDateRangeObj inVal, string reportGuid)
        {
            try
            {
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;
                // start: translate from UTC to client time

                //client has date always set

                inVal.startTimeObj.date = TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, inVal.startTimeObj.date);
                inVal.startTimeObj.date = DateTime.SpecifyKind(inVal.startTimeObj.date, DateTimeKind.Local);
                inVal.startTimeObj.datetime = TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, inVal.startTimeObj.datetime);
                inVal.startTimeObj.datetime = DateTime.SpecifyKind(inVal.startTimeObj.datetime, DateTimeKind.Local);
                inVal.startTimeObj.time = TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, inVal.startTimeObj.time);
                inVal.startTimeObj.time = DateTime.SpecifyKind(inVal.startTimeObj.time, DateTimeKind.Local);

                //client has date always set
                inVal.endTimeObj.date = TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, inVal.endTimeObj.date);
                inVal.endTimeObj.date = DateTime.SpecifyKind(inVal.endTimeObj.date, DateTimeKind.Local);
                inVal.endTimeObj.datetime = TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, inVal.endTimeObj.datetime);
                inVal.endTimeObj.datetime = DateTime.SpecifyKind(inVal.endTimeObj.datetime, DateTimeKind.Local);
                inVal.endTimeObj.time = TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, inVal.endTimeObj.time);
                inVal.endTimeObj.time = DateTime.SpecifyKind(inVal.endTimeObj.time, DateTimeKind.Local);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Used for DATETIME columns other than the three time-stamp columns: only the Kind of each
        /// field changes to Local, and the stored clock values reach the client unchanged.
        /// </summary>
        void serverToClientTranslationDateOnly(ref ClientDateRangeObj inVal, string reportGuid)
        {
            try
            {
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;

                //DO NOT CONVERT TO TIMEZONE, THIS ONLY USES DATES

                //client has date always set

                inVal.startTimeObj.date = DateTime.SpecifyKind(inVal.startTimeObj.date, DateTimeKind.Local);
                inVal.startTimeObj.datetime = DateTime.SpecifyKind(inVal.startTimeObj.datetime, DateTimeKind.Local);
                inVal.startTimeObj.time = DateTime.SpecifyKind(inVal.startTimeObj.time, DateTimeKind.Local);

                //client has date always set
                inVal.endTimeObj.date = DateTime.SpecifyKind(inVal.endTimeObj.date, DateTimeKind.Local);
                inVal.endTimeObj.datetime = DateTime.SpecifyKind(inVal.endTimeObj.datetime, DateTimeKind.Local);
                inVal.endTimeObj.time = DateTime.SpecifyKind(inVal.endTimeObj.time, DateTimeKind.Local);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Adds, renames or removes trustees for one criterion, keeping a user list in step with
        /// the criterion's operands. LIKE_TRUSTEE, LIKE_NAME and EQUAL_TO_TRUSTEE use
        /// selectedUsers; UNLIKE_TRUSTEE, UNLIKE_NAME and NOT_EQUAL_TO_TRUSTEE use filteredUsers.
        /// Any other predicate, an unknown criterion or an unknown cmd leaves everything unchanged
        /// and returns false.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool ModifyTrusteeConstraints(string reportGuid, string cmd, string column, CriterionType predicate, int nodeID, ClientTrusteeInfoObj[] trusteeInfo, bool escape)
        {
            try
            {

            
            // dirty turns true only when a list entry was added, changed or removed, and is what
            // the caller gets back.
            bool dirty = false;
            OverallReportParams param = ReportState.Get(reportGuid, Session).Params;
            Criterion crit = param.criteria.FindCriterion(column, predicate);

            if (crit != null)
            {
                List<User> userList = null;
                switch (predicate)
                {
                    case CriterionType.LIKE_TRUSTEE:
                    case CriterionType.LIKE_NAME:
                    case CriterionType.EQUAL_TO_TRUSTEE:
                        userList = param.selectedUsers;
                        break;
                    case CriterionType.UNLIKE_TRUSTEE:
                    case CriterionType.UNLIKE_NAME:
                    case CriterionType.NOT_EQUAL_TO_TRUSTEE:
                        userList = param.filteredUsers;
                        break;
                }

                if (userList != null)
                {
                    switch (cmd)
                    {
                        case ("add"):
                            int i;
                            foreach (ClientTrusteeInfoObj ctio in trusteeInfo)
                            {
                                User user = new User();
                                user.name = ctio.trusteeName;
                                // The type comes from the first character of trusteeType; an empty
                                // string throws here and is logged and rethrown by the catch
                                // below.
                                user.type = GetUserTypeFromLetter(ctio.trusteeType[0]);
                                // A trustee is skipped when one with the same type and the exact,
                                // case-sensitive name is already listed; because the list grows
                                // inside this loop, a repeat within the same request is skipped
                                // too.
                                i = userList.FindIndex(delegate(User u) { return ((u.type == user.type) && u.name.Equals(user.name)); });
                                if (i == -1)
                                {
                                    userList.Add(user);
                                    dirty = true;

                                    // The operand takes user.id as its id, which is the value
                                    // later "modify" and "remove" calls match against nodeID.
                                    crit.AddOperand(new Operand(user.id, ctio.trusteeName, escape));

                                }
                            }
                            break;
                        case ("modify"):
                            // Only the first element is used; an empty array throws here.
                            ClientTrusteeInfoObj ctioNew = trusteeInfo[0];
                            // The user is found by id rather than by name, and the same nodeID
                            // selects the operand to change.
                            int j = userList.FindIndex(delegate(User u) { return (u.id == nodeID); });
                            if (j != -1)
                            {
                                userList[j].name = ctioNew.trusteeName;
                                userList[j].type = GetUserTypeFromLetter(ctioNew.trusteeType[0]);
                                crit.ModifyOperand(nodeID, ctioNew.trusteeName);
                                dirty = true;
                            }

                            break;
                        case ("remove"):
                            int k = userList.FindIndex(delegate(User u) { return (u.id == nodeID); });
                            if (k != -1)
                            {
                                // The list entry and the criterion operand are removed together,
                                // keeping both in step.
                                userList.RemoveAt(k);
                                crit.RemoveOperand(nodeID);
                                dirty = true;
                            }
                            break;
                    }

                }
            }
            return dirty;
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Wraps one plain name as a trustee of type "x", which GetUserTypeFromLetter maps to
        /// UNKNOWN, and hands it to ModifyTrusteeConstraints. An exception from that call is logged
        /// there and again by this method's catch.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool ModifyTrusteeConstraintsByName(string reportGuid, string cmd,
            string column, CriterionType predicate, int nodeID, string name, bool escape)
        {
            try
            {
                ClientTrusteeInfoObj[] ctio = new ClientTrusteeInfoObj[1];
                ctio[0] = new ClientTrusteeInfoObj();
                ctio[0].trusteeName = name;
                ctio[0].trusteeFullName = "";
                ctio[0].trusteeType = "x";
                ctio[0].trusteeTypeText = "UNKNOWN";
                return ModifyTrusteeConstraints(reportGuid, cmd, column, predicate, nodeID, ctio, escape);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }
        /// <summary>
        /// Lower case letters map to the OBNEVIO types, upper case to the domain types and 'x' to
        /// unknown. Any other letter is logged and rethrown.
        /// </summary>
        UserType GetUserTypeFromLetter(char ch)
        {
            try
            {
                switch (ch)
                {
                    case ('u'):
                        return UserType.OBNEVIO_USER;
                    case ('g'):
                        return UserType.OBNEVIO_GROUP;
                    case ('U'):
                        return UserType.DOMAIN_USER;
                    case ('G'):
                        return UserType.DOMAIN_GROUP;
                    case ('x'):
                        return UserType.UNKNOWN;
                    default:
                        // The message is the localized ERROR_UNEXPECTED_USER_TYPE text; the catch
                        // below logs it before rethrowing.
                        throw new Exception(lString.localize("ERROR_UNEXPECTED_USER_TYPE"));
                }
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Generic operand edit on the criterion found by column and predicate. val is used only as
        /// a string: "as string" yields null for a number or any other non-string value. "add"
        /// always reports true, while "modify" and "remove" return what the Criterion reports; a
        /// missing criterion or an unknown cmd gives false.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool ModifyConstraints(string reportGuid, string cmd, string column,
                        CriterionType predicate, int nodeID, object val, bool escape)
        {
            try
            {

            
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;
                Criterion crit = param.criteria.FindCriterion(column, predicate);
                if (crit != null)
                {
                    switch (cmd)
                    {
                        case ("add"):
                            crit.AddOperand(new Operand(nodeID, val as string, escape));
                            return true;
                        case ("modify"):
                            return crit.ModifyOperand(nodeID, val as string);
                        case ("remove"):
                            return crit.RemoveOperand(nodeID);
                    }
                }
                return false;
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }




        [WebMethod(EnableSession = true)]
        public string[] GetAvailableColumnsForEvents(string reportGuid)
        {
            try
            {
                // Field IDs come back in the order GetAllAvailableColumns yields them, with no
                // de-duplication.
                List<string> options = new List<string>();
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;

                foreach (DataField df in rData.options.GetAllAvailableColumns())
                {
                    options.Add(df.FieldID);
                }
                return options.ToArray();
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        [WebMethod(EnableSession = true)]
        public bool SetSelectedTimeChoice(string reportGuid, int choice)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                // Stored without a range check in the TimezoneSettings that the translation
                // methods pass to TimeZoneHelper, so it affects later conversions.
                rData.TimezoneSettings.TimezoneDisplayMode = choice;
                return true;
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        [WebMethod(EnableSession = true)]
        public bool SetBrowserTimezoneOffset(string reportGuid, double offset)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                // Stored as given, with no range check, in the same TimezoneSettings used by the
                // translation methods.
                rData.TimezoneSettings.BrowserTimezoneOffset = offset;
                return true;
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        [WebMethod(EnableSession = true)]
        public string GetTZShortLbl(string reportGuid)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                // The label is computed from the current TimezoneSettings, so it reflects the last
                // SetSelectedTimeChoice and SetBrowserTimezoneOffset calls.
                return TimeZoneHelper.GetTZShortDisplayString(rData.TimezoneSettings);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        [WebMethod(EnableSession = true)]
        public bool SaveReport(string reportGuid, string reportName, bool shared)
        {
            try
            {
                OverallReportParams param = ReportState.Get(reportGuid, Session).Params;
                // The owner is the name of the Windows identity of the current request, not a
                // value supplied by the client.
                String owner = System.Web.HttpContext.Current.Request.LogonUserIdentity.Name;
                // Returns whatever ReportManager.Save_Report reports.
                return (ReportManager.Save_Report(reportName, shared, param, owner));
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }



        /// <summary>
        /// Checks or unchecks events by id, then updates column display. The column snapshot must
        /// be taken before the events change, because the newly available columns are found by
        /// comparing the state after the change with it.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void StoreSelectedEvents(string reportGuid, bool IsChecked, string[] IDs)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                List<String> selectedCols = GetCurrentlySelectedColumn(rData);
                foreach (String id in IDs)
                {
                    // reset for each id, so the first group is skipped for every id
                    bool isCommonGroup = false;
                    foreach (EventGroupOption egroup in rData.options)
                    {
                        if (!isCommonGroup) { isCommonGroup = true; continue; } // the first group is "common events"
                        foreach (EventOption ev in egroup.events)
                        {
                            // An id matches when it is "EventType_" followed by the event type, so
                            // one id can match events in several groups.
                            if (id == "EventType_" + ev.et.type)
                                ev.selected = IsChecked;
                        }
                    }
                }
                // Unique field IDs of the columns available after the change, minus the snapshot,
                // are handed to the display state and the options as the newly selected columns.
                List<String> newlySelectedCols = new List<string>();
                foreach (DataField df in rData.options.GetAllAvailableColumns())
                {
                    if (!newlySelectedCols.Contains(df.FieldID))
                        newlySelectedCols.Add(df.FieldID);
                }
                // Each Remove drops one occurrence, and this list has no duplicates. With selected
                // {a,b} and available {b,c} before the change, the snapshot is {a,c}; if c and d
                // are available afterwards, the result is {d}.
                foreach (String id in selectedCols)
                {
                    newlySelectedCols.Remove(id);
                }
                rData.columnDisplayState.SyncDisplayColWithAvailable(newlySelectedCols);
                rData.options.selectAvailableColumns(newlySelectedCols);
                
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Passing false as defaultVal unchecks every other event, so afterwards only events named
        /// curName can be checked, and they take IsChecked.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool SetSelectedEventByEventName(string reportGuid, bool IsChecked, string curName)
        {
            try
            {
                return SetSelectedEventsByName(reportGuid, IsChecked, curName, false);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// With IsChecked and defaultVal both true, every event outside the first group ends up
        /// checked.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool SelectAllEvents(string reportGuid)
        {
            try
            {
                return SetSelectedEventsByName(reportGuid, true, "", true);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Starts from the selected field IDs and then toggles each available field ID: one present
        /// is removed, one absent is added. For selected {a,b} and available {b,c} the result is
        /// {a,c}; an available ID that appears twice is toggled twice and ends where it started.
        /// </summary>
        private List<String> GetCurrentlySelectedColumn(OverallReportParams param)
        {
            List<String> curSelCol = new List<string>();
            foreach (DataField df in param.options.GetAllSelectedColumns())
            {
                curSelCol.Add(df.FieldID);
            }
            foreach (DataField df in param.options.GetAllAvailableColumns())
            {
                if (curSelCol.Contains(df.FieldID)) curSelCol.Remove(df.FieldID);
                else curSelCol.Add(df.FieldID);
            }
            return curSelCol;
        }

        /// <summary>
        /// Shared by SetSelectedEventByEventName and SelectAllEvents. Every event outside the first
        /// group is set: events whose name equals curName get IsChecked, all others get defaultVal.
        /// Column display is then updated from the same before-and-after comparison as in
        /// StoreSelectedEvents.
        /// </summary>
        private bool SetSelectedEventsByName(string reportGuid, bool IsChecked, string curName, bool defaultVal)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                List<String> selectedCols = GetCurrentlySelectedColumn(rData);
                bool isCommonGroup = false;
                // Becomes true when at least one event name equals curName; it is the method's
                // result.
                bool anythingDirty = false;
                foreach (EventGroupOption egroup in rData.options)
                {
                    // The flag is set on the first group, so exactly that group is skipped.
                    if (!isCommonGroup) { isCommonGroup = true; continue; } // the first group is "common events"
                    foreach (EventOption ev in egroup.events)
                    {
                        if (ev.et.name == curName)
                        {
                            ev.selected = IsChecked;
                            anythingDirty = true;
                        }
                        else
                        {
                            ev.selected = defaultVal;
                        }
                    }
                }
                // Same computation as in StoreSelectedEvents: unique available IDs after the
                // change, minus the snapshot taken before it.
                List<String> newlySelectedCols = new List<string>();
                foreach (DataField df in rData.options.GetAllAvailableColumns())
                {
                    if (!newlySelectedCols.Contains(df.FieldID))
                        newlySelectedCols.Add(df.FieldID);
                }
                foreach (String id in selectedCols)
                {
                    newlySelectedCols.Remove(id);
                }

                rData.columnDisplayState.SyncDisplayColWithAvailable(newlySelectedCols);
                rData.options.selectAvailableColumns(newlySelectedCols);
                return anythingDirty;
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Sets the selected flag of every matching column in each group's options and commons
        /// lists, not in the per-event column lists. With display true it then shows every selected
        /// column in all groups, not just those in ids; with display false it hides every
        /// unselected one.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void StoreSelectedColumns(string reportGuid, string[] ids, bool display)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                foreach (string id in ids)
                {
                    foreach (EventGroupOption egroup in rData.options)
                    {
                        foreach (ColumnOption col in egroup.options)
                        {
                            if (col.FieldID == id)
                                col.selected = display;
                        }
                        foreach (ColumnOption col in egroup.commons)
                        {
                            if (col.FieldID == id)
                                col.selected = display;
                        }
                    }
                }
                if (display)
                {

                    // Collected without duplicates, group by group, options before commons, and
                    // passed to ShowColumns in one call.
                    List<string> columnsToDisplay = new List<string>();

                    foreach (EventGroupOption egroup in rData.options)
                    {
                        foreach (ColumnOption col in egroup.options)
                        {
                            if (col.selected && !columnsToDisplay.Contains(col.FieldID))
                                columnsToDisplay.Add(col.FieldID);
                        }
                        foreach (ColumnOption col in egroup.commons)
                        {
                            if (col.selected && !columnsToDisplay.Contains(col.FieldID))
                                columnsToDisplay.Add(col.FieldID);
                        }
                    }
                    rData.columnDisplayState.ShowColumns(columnsToDisplay.ToArray());
                }
                else
                {
                    // The list is de-duplicated, so each ID is hidden once in the loop below.
                    List<string> columnsToHide = new List<string>();

                    foreach (EventGroupOption egroup in rData.options)
                    {
                        foreach (ColumnOption col in egroup.options)
                        {
                            if (!col.selected && !columnsToHide.Contains(col.FieldID))
                                columnsToHide.Add(col.FieldID);
                        }
                        foreach (ColumnOption col in egroup.commons)
                        {
                            if (!col.selected && !columnsToHide.Contains(col.FieldID))
                                columnsToHide.Add(col.FieldID);
                        }
                    }

                    foreach (string colID in columnsToHide)
                    {
                        rData.columnDisplayState.HideColumn(colID);
                    }
                }
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
            
        }
        /// <summary>
        /// Clears the selected flag on the matching column in each group's options and in every
        /// event's column options, then hides it in the display state. The commons lists are not
        /// touched.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void HideColumn(string reportGuid, string colToHide)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                foreach (EventGroupOption egroup in rData.options)
                {
                    foreach (ColumnOption col in egroup.options)
                    {
                        if (col.FieldID == colToHide)
                            col.selected = false;
                    }
                    foreach (EventOption ev in egroup.events)
                    {
                        foreach (ColumnOption col in ev.ColumnOptions)
                        {
                            if (col.FieldID == colToHide)
                                col.selected = false;
                        }
                    }

                }
                rData.columnDisplayState.HideColumn(colToHide);

            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Same traversal as HideColumn, but sets the flag to show and then shows or hides the
        /// column in the display state to match. The commons lists are not visited.
        /// </summary>
        void SetColAppearance(OverallReportParams param, string colName, bool show)
        {
            try
            {
                foreach (EventGroupOption egroup in param.options)
                {
                    foreach (ColumnOption col in egroup.options)
                    {
                        if (col.FieldID == colName)
                            col.selected = show;
                    }
                    foreach (EventOption ev in egroup.events)
                    {
                        foreach (ColumnOption col in ev.ColumnOptions)
                        {
                            if (col.FieldID == colName)
                                col.selected = show;
                        }
                    }
                }
                if (show)
                    param.columnDisplayState.ShowColumn(colName);
                else
                    param.columnDisplayState.HideColumn(colName);

            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Delegates to the display state, moving colName to the position of tgtColName; the result
        /// is what MoveColumn reports.
        /// </summary>
        [WebMethod(EnableSession = true)]
        // move one column to a target spot
        public bool MoveColumn(string reportGuid, string colName, string tgtColName)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                return rData.columnDisplayState.MoveColumn(colName, tgtColName);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }

        }

        /// <summary>
        /// Same as MoveColumn, but the target is a position index, passed on without any check
        /// here.
        /// </summary>
        [WebMethod(EnableSession = true)]
        // move one column to a target spot
        public bool MoveColumnByIndex(string reportGuid, string colName, int tgtIndex)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                return rData.columnDisplayState.MoveColumn(colName, tgtIndex);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }

        }

        /// <summary>
        /// The whole new order is passed on as given; the result is the display state's answer.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool ReorderColumns(string reportGuid, string[] newColOrder)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                return rData.columnDisplayState.ReorderColumns(newColOrder);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }

        }

        /// <summary>
        /// The stored width is the sum of the two values, so 120 and -20 store 100; no bounds are
        /// checked here.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool ResizeColumn(string reportGuid, string colName, int newWidth, int changeInSize)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                int width = newWidth + changeInSize;
                return rData.columnDisplayState.SetColumnWidth(colName, width);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }

        }

        /// <summary>
        /// Sets ShowHidden, then selects and shows every group-option column that is in the
        /// available list. The available list is read once before the loop, and an ID found in
        /// several groups is added to cols once per group.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void ShowAllSelectedColumns(string reportGuid)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                rData.ShowHidden = true;
                List<DataField> dfList = rData.options.GetAllAvailableColumns();
                int index;
                List<string> cols = new List<string>();

                foreach (EventGroupOption egroup in rData.options)
                {
                    foreach (ColumnOption col in egroup.options)
                    {
                        index = dfList.FindIndex(delegate (DataField df) { return df.FieldID == col.FieldID; });
                        if (index != -1) { col.selected = true; cols.Add(col.FieldID); }
                    }
                }
                rData.columnDisplayState.ShowColumns(cols.ToArray());

            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

      /// <summary>
      /// Hides first and shows second, so a name in both lists ends up shown, and the shown names
      /// then set the column order. This method has no catch of its own, so only failures inside
      /// SetColAppearance are logged. Splitting an empty string gives one empty name, which is
      /// still passed on.
      /// </summary>
      [WebMethod(EnableSession = true)]
        public void SetColumnAppearances(string reportGuid, string colsToShow, string colsToHide)
        {
            OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
            foreach (string col in colsToHide.Split("|".ToCharArray()))
            {
                SetColAppearance(rData, col, false);
            }
            foreach (string col in colsToShow.Split("|".ToCharArray()))
            {
                SetColAppearance(rData, col, true);
            }
          rData.columnDisplayState.ReorderColumns(colsToShow.Split("|".ToCharArray()));
        }

        [WebMethod(EnableSession = true)]
        public string getQueryableDataString(string reportGuid)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
                // HtmlDecode turns entity-encoded text in the returned list back into plain
                // characters before it goes to the client.
                string retVal = QueryableDataCtrl.QueryableDataCtrl.GetListOfQuerableItems(rData);
                return HttpUtility.HtmlDecode(retVal);
            }
            catch (Exception exception)
            {

                LogError(exception);
                throw;
            }
        }

        /// <summary>
        /// Pane state is kept by ReportUI rather than in the report params. A size is stored only
        /// when it is positive and its pane is visible, so hiding a pane keeps its last visible
        /// size; the hidden flags are always stored.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void SetReportPaneSizes(string reportGuid, int topHeight, int leftWidth, bool topPaneHidden, bool leftPaneHidden)
        {
            try
            {
                var ui = ReportUI.GetInstance(reportGuid, Session);
                if (topHeight > 0 && !topPaneHidden) 
                    ui.TopPaneHeight = topHeight;
                if (leftWidth > 0 && !leftPaneHidden)
                    ui.LeftPaneWidth = leftWidth;
                ui.TopPaneHidden = topPaneHidden;
                ui.LeftPaneHidden = leftPaneHidden;
            }
            catch(Exception exception)
            {
                LogError(exception);
                throw;
            }
        }

        [WebMethod(EnableSession = true)]
        public void StoreChartPreferences(string reportGuid, string[] preferences)
        {
            try
            {
                OverallReportParams rData = ReportState.Get(reportGuid, Session).Params;
            
                // preferences must hold at least four items in this order: x-axis, series, time
                // unit, style. Fields are assigned one by one, so a failed Int32.Parse at index 2
                // or 3 leaves the earlier ones already changed; a short array or a non-numeric
                // value throws and is logged and rethrown.
                rData.ChartXAxisSelection = preferences[0];
                rData.ChartSeriesSelection = preferences[1];
                rData.ChartTimeUnitSelection = Int32.Parse(preferences[2]);
                rData.ChartStyleSelection = Int32.Parse(preferences[3]);
            }
            catch (Exception exception)
            {
                LogError(exception);
                throw;
            }

        }

        /// <summary>
        /// Shape of each filter entry returned by GetAllConstraints; the script serializer sends
        /// its public fields to the client.
        /// </summary>
        class DataFilterObj
        {
            public int uniqueId;
            public String colDisplayName;
            public String colId;
            public String predDisplayName;
            public String predId;
            public ArrayList operands;
            /// <summary>
            /// Copies the display and id fields and builds a new operand list holding the same
            /// elements, so later changes to the old list do not reach this one.
            /// </summary>
            public DataFilterObj(DataFilterObj oldObj)
            {
                this.colDisplayName = oldObj.colDisplayName;
                this.colId = oldObj.colId;
                this.predDisplayName = oldObj.predDisplayName;
                this.predId = oldObj.predId;
                operands = new ArrayList();
                operands.AddRange(oldObj.operands);
            }
            /// <summary>
            /// operands starts empty rather than null, so callers can Add to it at once.
            /// </summary>
            public DataFilterObj()
            {
                this.operands = new ArrayList();
            }

        }
    }
}
