/*
 * Holds a date range as picked on the client and wraps it in an Interval that can be turned into
 * JSON and back. ClientDateRangeObj pairs a start and an end ClientDateTimeObj with a range type
 * string and an age in days, and each ClientDateTimeObj picks its effective value from its two
 * valid flags. Interval adds a random uid, which alone decides equality and hashing, and a column
 * name that defaults to "event_time". Deserialize first reads JSON and, when that fails, falls
 * back to a '#'-separated text form whose leading field names the range type.
 */
using System;
using System.Globalization;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Formatters;

namespace WebAuditReport
{
    [Serializable]
    public class ClientDateTimeObj
    {
        /// <summary>
        /// The two flags only choose which of date, time or datetime curValue returns; nothing
        /// checks them against the stored values.
        /// </summary>
        public bool isDateValid;
        public bool isTimeValid;
        public DateTime date;
        public DateTime time;
        public DateTime datetime;
        public String timeString;

        /// <summary>
        /// Both flags set gives datetime, only the date flag gives date, and every other case,
        /// including neither flag set, gives time; for example isDateValid true with isTimeValid
        /// false returns date even when time holds a value.
        /// </summary>
        public DateTime curValue
        {
            get
            {
                if (isDateValid && isTimeValid)
                {
                    return datetime;
                }
                else if (isDateValid)
                {
                    return date;
                }
                else
                {
                    return time;
                }
            }
        }
    }

    [Serializable]
    public class ClientDateRangeObj
    {
        /// <summary>
        /// The legacy parser in Interval.Deserialize writes "RANGE", "BEGINNING", "ENDING" or
        /// "BYAGE" here.
        /// </summary>
        public String rangeType;
        public ClientDateTimeObj startTimeObj;
        public ClientDateTimeObj endTimeObj;
        /// <summary>
        /// Only the BYAGE text form sets this from input; the other legacy forms write 0.
        /// </summary>
        public Int32 ageInDays;

        /// <summary>
        /// Both endpoints start as empty objects, so start and end can be read without a null
        /// check; with no flags set each yields the default value of its time field.
        /// </summary>
        public ClientDateRangeObj()
        {
            startTimeObj = new ClientDateTimeObj();
            endTimeObj = new ClientDateTimeObj();
        }
    }

    [Serializable]
    public class Interval
    {
        /// <summary>
        /// start and end read straight through this object, so it must not be null when they are
        /// read.
        /// </summary>
        public ClientDateRangeObj dro;
        
        private Int32 m_uid;
        private String m_columnName;
        /// <summary>
        /// One generator is shared by every instance; Random is not thread-safe, so the constructor
        /// locks it before drawing a uid.
        /// </summary>
        private static readonly Random s_uidRandom = new Random();

        public DateTime start
        {
            get{ return dro.startTimeObj.curValue;}
        }

        public DateTime end
        {
            get
            {
                return dro.endTimeObj.curValue;
            }
        }

        public String ColumnName
        {
            get
            {
                return m_columnName;
            }
            set
            {
                m_columnName = value;
            }
        }

        public Int32 uid
        {
            get
            {
                return m_uid;
            }
            set
            {
                m_uid = value;
            }
        }

        /// <summary>
        /// The uid is random, from one generator for all intervals, so equal uids are unlikely but
        /// not ruled out.
        /// </summary>
        public Interval()
        {
            dro = new ClientDateRangeObj();
            lock (s_uidRandom) uid = s_uidRandom.Next();
            m_columnName = "event_time";
        }

        /// <summary>
        /// this() runs first, drawing the uid and setting the column name, and then dro is
        /// replaced; the new dro holds the same start and end instances as inVal, so later changes
        /// to them are seen through both objects.
        /// </summary>
        public Interval(ClientDateRangeObj inVal):this()
        {
            dro = new ClientDateRangeObj();
            dro.rangeType = inVal.rangeType;
            dro.startTimeObj = inVal.startTimeObj;
            dro.endTimeObj = inVal.endTimeObj;
            dro.ageInDays = inVal.ageInDays;
        }

        public Interval(ClientDateRangeObj inVal, String Column):this(inVal)
        {
            // Overrides the "event_time" default set by the parameterless constructor.
            m_columnName = Column;
        }

        /// <summary>
        /// Compares uid only: two intervals with identical ranges but different uids are unequal,
        /// while two that carry the same uid are equal whatever their ranges.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            Interval intervalObj = obj as Interval;

            if (intervalObj == null)
            {
                return false;
            }

            return intervalObj.uid == this.uid;
        }

        /// <summary>
        /// Uses only uid, matching Equals.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return uid;
        }

        public String Serialize()
        {
            // JavaScriptSerializer writes the public fields and readable properties, which here
            // include dro, the computed start and end, ColumnName and uid.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            return jss.Serialize(this);
        }

        public static Interval Deserialize(String s)
        {
            try
            {
                JavaScriptSerializer jss = new JavaScriptSerializer();
                // The serializer builds the object through the parameterless constructor and then
                // assigns the values found in the JSON.
                return jss.Deserialize<Interval>(s);
            }
            catch (Exception)
            {
                // try old version with pound signs (#)
                if (s.Contains("#"))
                {
                    // Legacy form: the type comes first, then one or two fields; for example "3#5"
                    // splits into "3" and "5".
                    Char[] deliminator = new Char[] { '#' };
                    String[] fields = s.Split(deliminator);
                    Int32 rangeType = -1;
                    Interval tempInterval = new Interval();

                    DateTime dt1 = DateTime.Now;
                    DateTime dt2 = DateTime.Now;

                    if (fields.Length > 0)
                    {
                        try
                        {
                            // The type may be a number or an enum name; text that is neither an
                            // integer nor a DateRangeTypes member makes Enum.Parse throw, and that
                            // exception leaves Deserialize.
                            rangeType = Int32.Parse(fields[0]);
                        }
                        catch (Exception)
                        {
                            DateRangeTypes drt = ((DateRangeTypes)Enum.Parse(typeof(DateRangeTypes), fields[0]));
                            rangeType = (Int32)drt;
                        }
                        
                    }

                    // Dates in the legacy form are read with US month/day order, so "3/24/9" means
                    // the 24th of March.
                    CultureInfo inv = new CultureInfo("en-US", true);

                    switch (rangeType)
                    {
                        case (Int32)(DateRangeTypes.RANGE):
                            // 0#3/24/9 00:00:00#3/26/9 14:29:33
                            dt1 = DateTime.Parse(fields[1], inv);
                            // The parsed clock time is kept unchanged and only marked as UTC; no
                            // conversion takes place.
                            dt1 = DateTime.SpecifyKind(dt1, DateTimeKind.Utc);
                            dt2 = DateTime.Parse(fields[2], inv);
                            dt2 = DateTime.SpecifyKind(dt2, DateTimeKind.Utc);
                            tempInterval.dro.rangeType = "RANGE";
                            tempInterval.dro.ageInDays = 0;
                            tempInterval.dro.startTimeObj.isDateValid = true;
                            tempInterval.dro.startTimeObj.isTimeValid = true;
                            tempInterval.dro.startTimeObj.datetime = dt1;
                            tempInterval.dro.startTimeObj.date = dt1.Date;
                            // time receives the full date and time, not just the time of day.
                            tempInterval.dro.startTimeObj.time = dt1;
                            tempInterval.dro.endTimeObj.isDateValid = true;
                            tempInterval.dro.endTimeObj.isTimeValid = true;
                            tempInterval.dro.endTimeObj.datetime = dt2;
                            tempInterval.dro.endTimeObj.date = dt2.Date;
                            tempInterval.dro.endTimeObj.time = dt2;
                            break;

                        case (Int32)(DateRangeTypes.BEGINNING):
                            // 1#8/26/9 09:12:00
                            dt1 = DateTime.Parse(fields[1], inv);
                            dt1 = DateTime.SpecifyKind(dt1, DateTimeKind.Utc);
                            // Only the start object is filled, so the end keeps no valid flags and
                            // curValue there returns its default time field.
                            tempInterval.dro.rangeType = "BEGINNING";
                            tempInterval.dro.ageInDays = 0;
                            tempInterval.dro.startTimeObj.isDateValid = true;
                            tempInterval.dro.startTimeObj.isTimeValid = true;
                            tempInterval.dro.startTimeObj.datetime = dt1;
                            tempInterval.dro.startTimeObj.date = dt1.Date;
                            tempInterval.dro.startTimeObj.time = dt1;
                            break;

                        case (Int32)(DateRangeTypes.ENDING):
                            // 2#2/25/9 09:12:00
                            dt2 = DateTime.Parse(fields[1], inv);
                            dt2 = DateTime.SpecifyKind(dt2, DateTimeKind.Utc);
                            tempInterval.dro.rangeType = "ENDING";
                            tempInterval.dro.ageInDays = 0;
                            // Mirror of BEGINNING: only the end object is filled and the start
                            // keeps its defaults.
                            tempInterval.dro.endTimeObj.isDateValid = true;
                            tempInterval.dro.endTimeObj.isTimeValid = true;
                            tempInterval.dro.endTimeObj.datetime = dt2;
                            tempInterval.dro.endTimeObj.date = dt2.Date;
                            tempInterval.dro.endTimeObj.time = dt2;
                            break;

                        case (Int32)(DateRangeTypes.BYAGE):
                            // 3#5
                            Int32 by_age = Int32.Parse(fields[1]);
                            tempInterval.dro.rangeType = "BYAGE";
                            tempInterval.dro.ageInDays = by_age;
                            break;

                        // An unrecognized type number returns a blank interval with a fresh uid
                        // and no range type.
                        default:
                            break;
                    }
                    return tempInterval;
                }
                // Text that is neither valid JSON nor contains '#' yields null.
                return null;
            }
        }
    }
}
