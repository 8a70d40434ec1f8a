/*
 * Exposes personal-best running and cycling records held by a native library linked into the app,
 * and converts between its raw integers and the strings and dates the app displays. The public
 * getters call a native export, then do one of three things: format the number as a time with the
 * shared millisecond helper, format it as a distance in the user's unit, or unpack a packed date
 * word with xLink_Date into a DateTime. The Set methods and the FromFile getters do no conversion
 * and move raw integers in and out. GetRecordsBinary copies the native serialized records into a
 * managed byte array. The class has no fields of its own, so nothing is cached here and each call
 * reads the native side afresh.
 */
using System;
using System.Runtime.InteropServices;
using Cynovex.Code.Model.ServiceAccessLayer;
using System.Globalization;
using Cynovex.Code.Utility;
namespace CynoVex.Mac
{
    /// <summary>
    /// Bridges the records loaded by the statically linked native library ("__Internal") to the
    /// app; every getter reads from whatever the last ReadRecordsFromFile call loaded into native
    /// state.
    /// </summary>
    public class RecordsFileManager : IRecordsFileManager
    {
        /// <summary>
        /// Packed date as returned by the native date getters: bits 0-4 day, bits 5-8 month, bits
        /// 9-31 year. Example: 2015-06-14 packs as (2015 &lt;&lt; 9) | (6 &lt;&lt; 5) | 14 =
        /// 1031886.
        /// </summary>
        struct xLink_Date
        {
            /// <summary>
            /// The whole packed date. The properties below only read or rewrite slices of it. A
            /// freshly constructed struct has data 0, which the date getters treat as the no-record
            /// value and do not unpack.
            /// </summary>
            public uint data;
            /// <summary>
            /// For the example word 1031886, data &amp; 31 keeps the low five bits and gives 14.
            /// </summary>
            public uint Day
            {
                get
                {
                    // Five bits, so 0-31; a value of 0 would make the DateTime constructor throw.
                    return data & 31;
                }
                set
                {
                    // Clears only the day bits before or-ing in the new value, so month and year
                    // are kept; values above 31 are truncated to their low five bits.
                    data = (uint)(data & ~31) | (value & 31);
                }
            }
            /// <summary>
            /// For 1031886, shifting right by 5 gives 32246, and masking with 15 keeps 6, the
            /// month.
            /// </summary>
            public uint Month
            {
                get
                {
                    // Four bits, so 0-15; months 13-15 or 0 are representable here but rejected by
                    // DateTime.
                    return (data >> 5) & 15;
                }
                set
                {
                    // The mask 15 << 5 is 480, so its complement clears bits 5-8 only and leaves
                    // day and year intact. As with the day setter, a value above 15 keeps only its
                    // low four bits.
                    data = (uint)((data & ~(15 << 5)) | ((value & 15) << 5));
                }
            }
            /// <summary>
            /// For 1031886, shifting right by 9 drops day and month and leaves 2015, which the mask
            /// does not change.
            /// </summary>
            public uint Year
            {
                get
                {
                    // The mask keeps 23 bits, which together with 9 lower bits fills the 32-bit
                    // word; years above 9999 are representable but rejected by DateTime.
                    return (data >> (5 + 4)) & 8388607;
                }
                set
                {
                    // The shifted mask is computed in int and sign-extends, so the complement
                    // still clears exactly bits 9-31 of data.
                    data = (uint)((data & ~(8388607 << (5 + 4))) | ((value & 8388607) << (5 + 4)));
                }
            }
        }
        /// <summary>
        /// Packed time-of-record: bits 0-9 milliseconds, bits 10-15 seconds, bits 16-21 minutes,
        /// bits 22-63 hours. Example: 1 h 2 min 3 s 4 ms is (1 &lt;&lt; 22) | (2 &lt;&lt; 16) | (3
        /// &lt;&lt; 10) | 4.
        /// </summary>
        struct xLink_Time
        {
            /// <summary>
            /// The whole 64-bit packed time. Each of the four properties below is a shifted, masked
            /// view of it.
            /// </summary>
            public ulong data;
            /// <summary>
            /// For the summary example, data &amp; 1023 yields 4.
            /// </summary>
            public ulong Milliseconds
            {
                get
                {
                    // Ten bits allow 0-1023, so values 1000-1023 fit the field even though they
                    // exceed a second.
                    return data & 1023;
                }
                set
                {
                    // ~1023u is widened to ulong without sign extension, so it is
                    // 0x00000000FFFFFC00 and this setter also clears bits 32-63.
                    data = (data & ~1023u) | (value & 1023);
                }
            }
            public ulong Seconds
            {
                get
                {
                    // Shifting the example word right by 10 drops the milliseconds, and masking
                    // with 63 leaves 3 seconds. Six bits cap this field at 63.
                    return (data >> (10)) & 63;
                }
                set
                {
                    // Same widening as for Milliseconds: the uint complement has zero high bits,
                    // so the upper 32 bits of data are lost on this assignment.
                    data = (data & ~(63u << (10))) | ((value & 63) << (10));
                }
            }
            public ulong Minutes
            {
                get
                {
                    // The shift of 16 skips the milliseconds and seconds fields; for the summary
                    // example it yields 2.
                    return (data >> (10 + 6)) & 63;
                }
                set
                {
                    // Setting Minutes to 70 stores 70 & 63 = 6, so an out-of-range value wraps
                    // within the field and does not carry into hours.
                    data = (data & ~(63u << (10 + 6))) | ((value & 63) << (10 + 6));
                }
            }
            public ulong Hours
            {
                get
                {
                    // 42-bit mask; together with the 22 lower bits it spans all 64 bits of data.
                    return (data >> (10 + 6 + 6)) & 4398046511103;
                }
                set
                {
                    // Here the mask is a ulong literal shifted in 64-bit arithmetic, so its
                    // complement keeps bits 0-21 and leaves minutes, seconds and milliseconds as
                    // they were.
                    data = (data & ~(4398046511103ul << (10 + 6 + 6))) | ((value & 4398046511103) << (10 + 6 + 6));
                }
            }
        }
        #region IRecords Members

        /// <summary>
        /// Must be called before any getter below, since they return values from the file loaded
        /// here; the int result is passed back unchanged.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int g_ReadRecordsFromFile(string SourcePath);
        /// <summary>
        /// EntryPoint gives the native symbol without the m_ prefix; without it, the marshaller
        /// would look for a symbol named m_GetRunBestMileTime. The time exports return an int that
        /// the formatting getters treat as milliseconds.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetRunBestMileTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetRunBestMileTime();
        /// <summary>
        /// Date exports return the xLink_Date word as a signed int. The date getters cast it to
        /// uint, so a word with bit 31 set keeps its bit pattern instead of being read as negative.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetRunBestMileDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetRunBestMileDate();
        /// <summary>
        /// Same int-returning shape as the mile exports; the KM, 5K, 10K, half and full marathon
        /// exports pair a time with a date in the same way.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetBestKMTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBestKMTime();
        [DllImport("__Internal", EntryPoint = "GetBestKMDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBestKMDate();
        [DllImport("__Internal", EntryPoint = "GetBest5KTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBest5KTime();
        [DllImport("__Internal", EntryPoint = "GetBest5KDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBest5KDate();
        [DllImport("__Internal", EntryPoint = "GetBest10KTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBest10KTime();
        [DllImport("__Internal", EntryPoint = "GetBest10KDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBest10KDate();
        [DllImport("__Internal", EntryPoint = "GetBestHalfMarathonTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBestHalfMarathonTime();
        [DllImport("__Internal", EntryPoint = "GetBestHalfMarathonDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBestHalfMarathonDate();
        [DllImport("__Internal", EntryPoint = "GetBestMarathonTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBestMarathonTime();
        [DllImport("__Internal", EntryPoint = "GetBestMarathonDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBestMarathonDate();
        /// <summary>
        /// This duration export feeds the distance formatter in GetFarthestRunDuration, not the
        /// time formatter.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetFarthestRunDuration", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetFarthestRunDuration();
        [DllImport("__Internal", EntryPoint = "GetFarthestRunDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetFarthestRunDate();
        /// <summary>
        /// The bike exports mirror the run exports: time and date pairs for mile and KM, plus the
        /// farthest ride.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetBikeBestMileTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBikeBestMileTime();
        [DllImport("__Internal", EntryPoint = "GetBikeBestMileDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBikeBestMileDate();
        [DllImport("__Internal", EntryPoint = "GetBikeBestKMTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBikeBestKMTime();
        [DllImport("__Internal", EntryPoint = "GetBikeBestKMDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBikeBestKMDate();
        [DllImport("__Internal", EntryPoint = "GetFarthestBikeDuration", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetFarthestBikeDuration();
        [DllImport("__Internal", EntryPoint = "GetFarthestBikeDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetFarthestBikeDate();
        /// <summary>
        /// The three distance exports pass through the miles-or-kilometres helper and are floored
        /// to whole units before display.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GetRunDistance", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetRunDistance();
        [DllImport("__Internal", EntryPoint = "GetBikeDistance", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_GetBikeDistance();
        [DllImport("__Internal", EntryPoint = "OverallDistance", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_OverallDistance();
        /// <summary>
        /// Native export returns a short; GetRecordsBinary widens it to int before use.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "g_GetRecordssSize", CallingConvention = CallingConvention.Cdecl)]
        protected extern static short m_GetRecordssSize();
        /// <summary>
        /// Each setter import takes a uint and returns an int. The public Set methods hand both
        /// over to and from their caller unchanged.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "SetBikeDistance", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBikeDistance(uint value);
        [DllImport("__Internal", EntryPoint = "SetFarthestBikeDuration", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetFarthestBikeDuration(uint value);
        /// <summary>
        /// The native side writes into the caller's buffer, which must be at least the size
        /// reported by g_GetRecordssSize.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "g_GetRecordsBinary", CallingConvention = CallingConvention.Cdecl)]
        protected extern static void m_GetRecordsBinary(IntPtr buf);
        /// <summary>
        /// The setter imports follow the same naming as the getters, so SetX writes the field that
        /// GetX reads back.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "SetRunBestMileTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetRunBestMileTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetRunBestMileDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetRunBestMileDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBestKMTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBestKMTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBestKMDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBestKMDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBest5KTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBest5KTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBest5KDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBest5KDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBest10KTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBest10KTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBest10KDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBest10KDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBestHalfMarathonTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBestHalfMarathonTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBestHalfMarathonDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBestHalfMarathonDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBestMarathonTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBestMarathonTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBestMarathonDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBestMarathonDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBikeBestMileTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBikeBestMileTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBikeBestMileDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBikeBestMileDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetBikeBestKMTime", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBikeBestKMTime(uint value);
        [DllImport("__Internal", EntryPoint = "SetBikeBestKMDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetBikeBestKMDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetFarthestBikeDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetFarthestBikeDate(uint value);
        [DllImport("__Internal", EntryPoint = "SetRunDistance", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetRunDistance(uint value);
        [DllImport("__Internal", EntryPoint = "SetOverallDistance", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetOverallDistance(uint value);
        [DllImport("__Internal", EntryPoint = "SetFarthestRunDuration", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetFarthestRunDuration(uint value);
        [DllImport("__Internal", EntryPoint = "SetFarthestRunDate", CallingConvention = CallingConvention.Cdecl)]
        protected extern static int m_SetFarthestRunDate(uint value);
        /// <summary>
        /// The managed side does not check the path. A null string reaches the native reader as a
        /// null pointer, as standard string marshalling does.
        /// </summary>
        public int ReadRecordsFromFile(string SourcePath)
        {
            return (g_ReadRecordsFromFile(SourcePath));
        }

        public string GetRunBestMileTime()
        {
            // Native value is treated as milliseconds and formatted by the shared settings helper.
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetRunBestMileTime());


        }

        /// <summary>
        /// Every date getter below follows this pattern: unpack the native word and map 0 (no
        /// record) to 1900-01-01 as a sentinel.
        /// </summary>
        public DateTime GetRunBestMileDate()
        {
            
            // Only data is assigned on the fresh struct, so the properties below read exactly the
            // native word.
            xLink_Date date = new xLink_Date();
            // In the default unchecked context, the cast keeps the int's bits, so a negative int
            // becomes a large uint with the same pattern.
            date.data = (uint)m_GetRunBestMileDate();
            // The zero test must come before unpacking, because 0 would unpack to year 0, month 0
            // and day 0, which DateTime rejects.
            if (date.data == 0)
            {
                // Sentinel for "no record"; callers must compare against this date rather than
                // expect null.
                return new DateTime(1900, 1, 1);
            }
            // Throws ArgumentOutOfRangeException if the packed fields form no valid calendar date,
            // e.g. day 0 or month 13.
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// Same shape as GetRunBestMileTime: the native kilometre time goes to the shared helper as
        /// milliseconds and comes back as display text.
        /// </summary>
        public string GetBestKMTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBestKMTime());


        }

        /// <summary>
        /// Unpacking matches GetRunBestMileDate: a packed 1031886 returns 14 June 2015, and 0
        /// returns the 1900-01-01 sentinel.
        /// </summary>
        public DateTime GetBestKMDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBestKMDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            // The arguments go in year, month, day order to match the DateTime constructor;
            // swapping them would give another date or throw.
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// The native 5K time is formatted as milliseconds by the same helper.
        /// </summary>
        public string GetBest5KTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBest5KTime());
        }

        /// <summary>
        /// Same unpack-or-sentinel pattern for the 5K date.
        /// </summary>
        public DateTime GetBest5KDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBest5KDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// The native 10K time is formatted through the millisecond helper.
        /// </summary>
        public string GetBest10KTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBest10KTime());


        }

        /// <summary>
        /// Same unpack-or-sentinel pattern for the 10K date.
        /// </summary>
        public DateTime GetBest10KDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBest10KDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// The half marathon time is formatted the same way as the shorter distances.
        /// </summary>
        public string GetBestHalfMarathonTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBestHalfMarathonTime());
        }

        /// <summary>
        /// A zero word gives the 1900-01-01 sentinel; anything else is unpacked into year, month
        /// and day.
        /// </summary>
        public DateTime GetBestHalfMarathonDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBestHalfMarathonDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// The marathon time is formatted by the millisecond helper like the other race times.
        /// </summary>
        public string GetBestMarathonTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBestMarathonTime());


        }

        /// <summary>
        /// Same unpack-or-sentinel pattern; an invalid packed day or month throws from the DateTime
        /// constructor.
        /// </summary>
        public DateTime GetBestMarathonDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBestMarathonDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        public string GetFarthestRunDuration()
        {
            // Despite the name, the native value is formatted as a distance in the user's miles or
            // kilometre setting.
            return SettingsManagerValueSetter.getDistanceInMilesOrKMs(m_GetFarthestRunDuration());


        }

        /// <summary>
        /// Date of the farthest run, decoded like the race dates.
        /// </summary>
        public DateTime GetFarthestRunDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetFarthestRunDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// The bike mile time uses the same millisecond formatting as the run times.
        /// </summary>
        public string GetBikeBestMileTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBikeBestMileTime());


        }

        /// <summary>
        /// Bike mile date, decoded with the same zero sentinel.
        /// </summary>
        public DateTime GetBikeBestMileDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBikeBestMileDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// The bike kilometre time is formatted through the millisecond helper.
        /// </summary>
        public string GetBikeBestKMTime()
        {
            return SettingsManagerValueSetter.getRecordsTimeFromMilliSecond(m_GetBikeBestKMTime());


        }

        /// <summary>
        /// Bike kilometre date, with the same unpacking and sentinel as the run dates.
        /// </summary>
        public DateTime GetBikeBestKMDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetBikeBestKMDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        /// <summary>
        /// Like GetFarthestRunDuration, the value is formatted as a distance in the user's unit,
        /// not as a time.
        /// </summary>
        public string GetFarthestBikeDuration()
        {
            return SettingsManagerValueSetter.getDistanceInMilesOrKMs(m_GetFarthestBikeDuration());


        }

        /// <summary>
        /// Date of the farthest ride, decoded like the other dates.
        /// </summary>
        public DateTime GetFarthestBikeDate()
        {
            xLink_Date date = new xLink_Date();
            date.data = (uint)m_GetFarthestBikeDate();
            if (date.data == 0)
            {
                return new DateTime(1900, 1, 1);
            }
            return new DateTime((int)date.Year, (int)date.Month, (int)date.Day);
        }

        public string GetRunDistance()
        {
            // The helper returns a string; it is parsed with invariant culture so a '.' decimal
            // point parses on any locale, then floored to whole units. Example: "123.7" gives
            // "123". The final ToString uses the current culture.
            return Math.Floor(Convert.ToDouble(SettingsManagerValueSetter.getDistanceInMilesOrKMs(m_GetRunDistance()),CultureInfo.InvariantCulture.NumberFormat)).ToString();


        }

        public string GetBikeDistance()
        {
            return Math.Floor(Convert.ToDouble(SettingsManagerValueSetter.getDistanceInMilesOrKMs(m_GetBikeDistance()),CultureInfo.InvariantCulture.NumberFormat)).ToString();


        }

        public string OverallDistance()
        {
            // Math.Floor rounds toward negative infinity, so a value such as -0.5 would become -1,
            // not 0.
            return Math.Floor(Convert.ToDouble(SettingsManagerValueSetter.getDistanceInMilesOrKMs(m_OverallDistance()), CultureInfo.InvariantCulture.NumberFormat)).ToString();


        }

        /// <summary>
        /// Forwards the value with no range check on this side; the native int result is the return
        /// value.
        /// </summary>
        public int SetBikeDistance(uint value)
        {
            return m_SetBikeDistance(value);
        }

        /// <summary>
        /// Takes the same raw uint the native export expects; no distance or time conversion is
        /// applied before the call.
        /// </summary>
        public int SetFarthestBikeDuration(uint value)
        {
            return m_SetFarthestBikeDuration(value);
        }

        /// <summary>
        /// Asks the native side for the size first, so the size query and the fill call must run in
        /// this order and describe the same records.
        /// </summary>
        public byte[] GetRecordsBinary()
        {
            int recordsSize;

            // The short widens to int with its sign, so a negative size stays negative, which
            // AllocHGlobal and the array allocation then reject; positive sizes pass through
            // unchanged.
            recordsSize = m_GetRecordssSize();

            // Unmanaged buffer is freed right after copying; an exception in between would leak
            // it, as there is no try/finally.
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(recordsSize);
            // The native call fills the buffer without being told its length, so it depends on the
            // size read just before.
            m_GetRecordsBinary(unmanagedPointer);
            byte[] managedArray = new byte[recordsSize];
            // The copy has to finish before FreeHGlobal; reading the pointer after freeing it
            // would read released memory.
            Marshal.Copy(unmanagedPointer, managedArray, 0, recordsSize);
            Marshal.FreeHGlobal(unmanagedPointer);
            // The returned array is a managed copy, so it stays unchanged even if later native
            // calls alter the records.
            return managedArray;
        }

        public int SetRunBestMileTime(uint value)
        {
            return m_SetRunBestMileTime(value);
        }

        /// <summary>
        /// Nothing here packs a DateTime into the xLink_Date layout, so the caller supplies the
        /// native word as it is.
        /// </summary>
        public int SetRunBestMileDate(uint value)
        {
            return m_SetRunBestMileDate(value);
        }

        /// <summary>
        /// Raw kilometre time is passed as given; GetBestKMTime later formats whatever the native
        /// side holds.
        /// </summary>
        public int SetBestKMTime(uint value)
        {
            return m_SetBestKMTime(value);
        }

        /// <summary>
        /// Like the other date setters, this takes the packed word, not a DateTime.
        /// </summary>
        public int SetBestKMDate(uint value)
        {
            return m_SetBestKMDate(value);
        }

        /// <summary>
        /// Forwards the 5K time unchanged.
        /// </summary>
        public int SetBest5KTime(uint value)
        {
            return m_SetBest5KTime(value);
        }

        public int SetBest5KDate(uint value)
        {
            return m_SetBest5KDate(value);
        }

        /// <summary>
        /// Forwards the 10K time unchanged.
        /// </summary>
        public int SetBest10KTime(uint value)
        {
            return m_SetBest10KTime(value);
        }

        public int SetBest10KDate(uint value)
        {
            return m_SetBest10KDate(value);
        }

        /// <summary>
        /// Forwards the half marathon time unchanged.
        /// </summary>
        public int SetBestHalfMarathonTime(uint value)
        {
            return m_SetBestHalfMarathonTime(value);
        }

        public int SetBestHalfMarathonDate(uint value)
        {
            return m_SetBestHalfMarathonDate(value);
        }

        /// <summary>
        /// Forwards the marathon time unchanged.
        /// </summary>
        public int SetBestMarathonTime(uint value)
        {
            return m_SetBestMarathonTime(value);
        }

        public int SetBestMarathonDate(uint value)
        {
            return m_SetBestMarathonDate(value);
        }

        /// <summary>
        /// Forwards the bike mile time unchanged.
        /// </summary>
        public int SetBikeBestMileTime(uint value)
        {
            return m_SetBikeBestMileTime(value);
        }

        public int SetBikeBestMileDate(uint value)
        {
            return m_SetBikeBestMileDate(value);
        }

        public int SetBikeBestKMTime(uint value)
        {
            return m_SetBikeBestKMTime(value);
        }

        public int SetBikeBestKMDate(uint value)
        {
            return m_SetBikeBestKMDate(value);
        }

        /// <summary>
        /// Takes the packed date word for the farthest ride.
        /// </summary>
        public int SetFarthestBikeDate(uint value)
        {
            return m_SetFarthestBikeDate(value);
        }

        /// <summary>
        /// Writes the raw run distance, the same unit GetRunDistanceFromFile returns before any
        /// conversion.
        /// </summary>
        public int SetRunDistance(uint value)
        {
            return m_SetRunDistance(value);
        }

        /// <summary>
        /// Writes the raw overall distance, read back by OverallDistanceFromFile.
        /// </summary>
        public int SetOverallDistance(uint value)
        {
            return m_SetOverallDistance(value);
        }

        /// <summary>
        /// Raw value that GetFarthestRunDuration formats as a distance.
        /// </summary>
        public int SetFarthestRunDuration(uint value)
        {
            return m_SetFarthestRunDuration(value);
        }

        /// <summary>
        /// Takes the packed date word for the farthest run.
        /// </summary>
        public int SetFarthestRunDate(uint value)
        {
            return m_SetFarthestRunDate(value);
        }

        /// <summary>
        /// The *FromFile getters return raw native values, unformatted, with packed dates left as
        /// their packed int.
        /// </summary>
        public int GetRunBestMileTimeFromFile()
        {
            return m_GetRunBestMileTime();
        }

        /// <summary>
        /// The raw value is the packed xLink_Date word: 1031886 stands for 14 June 2015, and 0
        /// means no record, the case GetRunBestMileDate maps to 1900-01-01.
        /// </summary>
        public int GetRunBestMileDateFromFile()
        {
            return m_GetRunBestMileDate();
        }

        public int GetBestKMTimeFromFile()
        {
            return m_GetBestKMTime();
        }

        /// <summary>
        /// Returns the same packed word that GetBestKMDate unpacks.
        /// </summary>
        public int GetBestKMDateFomeFile()
        {
            return m_GetBestKMDate();
        }

        public int GetBest5KTimeFromFile()
        {
            return m_GetBest5KTime();
        }

        public int GetBest5KDateFromFile()
        {
            return m_GetBest5KDate();
        }

        public int GetBest10KTimeFromFile()
        {
            return m_GetBest10KTime();
        }

        public int GetBest10KDateFromFile()
        {
            return m_GetBest10KDate();
        }

        public int GetBestHalfMarathonTimeFromFile()
        {
            return m_GetBestHalfMarathonTime();
        }

        public int GetBestHalfMarathonDateFromFile()
        {
            return m_GetBestHalfMarathonDate();
        }

        /// <summary>
        /// Here the date accessor comes before the time accessor; both return the raw native int.
        /// </summary>
        public int GetBestMarathonDateFromFile()
        {
            return m_GetBestMarathonDate();
        }

        public int GetBestMarathonTimeFromFile()
        {
            return m_GetBestMarathonTime();
        }

        /// <summary>
        /// The same native number that GetFarthestRunDuration formats as a distance, here before
        /// any unit conversion.
        /// </summary>
        public int GetFarthestRunDurationFromFile()
        {
            return m_GetFarthestRunDuration();
        }

        public int GetFarthestRunDateFromFile()
        {
            return m_GetFarthestRunDate();
        }

        public int GetBikeBestMileTimeFromFile()
        {
            return m_GetBikeBestMileTime();
        }

        public int GetBikeBestMileDateFromFile()
        {
            return m_GetBikeBestMileDate();
        }

        public int GetBikeBestKMTimeFromFile()
        {
            return m_GetBikeBestKMTime();
        }

        public int GetBikeBestKMDateFromFile()
        {
            return m_GetBikeBestKMDate();
        }

        public int GetFarthestBikeDurationFromFile()
        {
            return m_GetFarthestBikeDuration();
        }

        public int GetFarthestBikeDateFromFile()
        {
            return m_GetFarthestBikeDate();
        }

        /// <summary>
        /// The raw distance, before the miles-or-kilometres helper and the floor in GetRunDistance,
        /// so it can differ from the displayed figure.
        /// </summary>
        public int GetRunDistanceFromFile()
        {
            return m_GetRunDistance();
        }

        public int GetBikeDistanceFromFile()
        {
            return m_GetBikeDistance();
        }

        /// <summary>
        /// The raw overall total, before the conversion and flooring that OverallDistance applies.
        /// </summary>
        public int OverallDistanceFromFile()
        {
            return m_OverallDistance();
        }
        #endregion
    }
}
