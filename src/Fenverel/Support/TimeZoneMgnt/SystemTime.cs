using System.Runtime.InteropServices;

namespace Fenverel.Support.TimeZoneMgnt
{
    /// <summary>
    /// A date and time with the layout of the Win32 SYSTEMTIME structure, eight unsigned 16-bit
    /// fields (WORD), as held inside TimeZoneStruct and TZI. In a time zone record StandardDate
    /// and DaylightDate use Year = 0 for a yearly rule (Day is then the week of the month, 5
    /// meaning the last one).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
        public ushort Year;
        public ushort Month;
        public ushort DayOfWeek;
        public ushort Day;
        public ushort Hour;
        public ushort Minute;
        public ushort Second;
        public ushort Milliseconds;

        /// <summary>
        /// Field by field: two values are equal when all eight fields are equal.
        /// </summary>
        public static bool operator ==(SystemTime a, SystemTime b)
        {
            return a.Year == b.Year && a.Month == b.Month && a.DayOfWeek == b.DayOfWeek
                && a.Day == b.Day && a.Hour == b.Hour && a.Minute == b.Minute
                && a.Second == b.Second && a.Milliseconds == b.Milliseconds;
        }

        public static bool operator !=(SystemTime a, SystemTime b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is SystemTime && this == (SystemTime)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = Year;
                hash = hash * 31 + Month;
                hash = hash * 31 + DayOfWeek;
                hash = hash * 31 + Day;
                hash = hash * 31 + Hour;
                hash = hash * 31 + Minute;
                hash = hash * 31 + Second;
                return hash * 31 + Milliseconds;
            }
        }
    }
}
