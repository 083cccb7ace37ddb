/*
 * Declares time zone records for native interop in two layouts. TimeZoneStruct is sequential with
 * Unicode names stored as fixed 32-character buffers. TZI is packed to two bytes, places the three
 * biases before the two transition dates, and has no names. Equality on TimeZoneStruct compares
 * the biases and transition dates and ignores both names.
 */
using System;

namespace Fenverel.Support.TimeZoneMgnt
{
    internal enum TimeZoneID
    {
        Unknown = 0,
        Standard = 1,
        Daylight = 2,
        Invalid = -1
    }

    /// <summary>
    /// Sequential layout with Unicode strings: each ByValTStr name below is marshaled inline as a
    /// fixed 32-character buffer rather than as a pointer.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public struct TimeZoneStruct
    {
        public int Bias;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        public string StandardName;
        public SystemTime StandardDate;
        public int StandardBias;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DaylightName;
        public SystemTime DaylightDate;
        public int DaylightBias;
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this.GetType() != obj.GetType())
                return false;
            TimeZoneStruct timeZoneStruct = (TimeZoneStruct)obj;
            // The three biases and both SystemTime dates are compared, but StandardName and
            // DaylightName are not, so two zones that differ only in their names are equal.
            if ((((timeZoneStruct.Bias == this.Bias) && (timeZoneStruct.DaylightBias == this.DaylightBias)) && (timeZoneStruct.DaylightDate == this.DaylightDate)) && ((timeZoneStruct.StandardBias == this.StandardBias) && (timeZoneStruct.StandardDate == this.StandardDate)))
            {
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashing on Bias alone agrees with Equals, because equal instances share a Bias;
            // zones with the same base offset all collide.
            return this.Bias;
        }
    }
}
namespace Fenverel.Support.TimeZoneMgnt {
    /// <summary>
    /// The field order and packing differ from TimeZoneStruct, so the two structs cannot be
    /// marshaled from the same native buffer.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
    internal struct TZI
    {
        public System.Int32 Bias;
        public int StandardBias;
        public int DaylightBias;
        public SystemTime StandardDate;
        public SystemTime DaylightDate;
    }
}
