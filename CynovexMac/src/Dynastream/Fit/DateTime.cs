/*
 * Represents a point in time as whole seconds since 31 Dec 1989 00:00 UTC plus a fraction of a
 * second. The constructor from System.DateTime splits the tick difference from that offset into
 * both parts. The constructor taking both parts, which the copy constructor and the Add overloads
 * go through, carries whole seconds out of the fraction. GetDateTime reverses the split, and
 * Equals and CompareTo compare seconds first and the fraction second.
 */
using System;
namespace Dynastream.Fit
{
    public class DateTime
    {
        private double fractionalTimeStamp;
        private UInt32 timeStamp;

        private UInt32 minTimeStamp = 0x10000000;

        /// <summary>
        /// Public per-instance epoch read by both conversions; changing it on one instance shifts
        /// only that instance's results.
        /// </summary>
        public System.DateTime offset = new System.DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);

        public DateTime(UInt32 timeStamp)
        {
            this.timeStamp = timeStamp;
            this.fractionalTimeStamp = 0.0;
        }

        public DateTime(System.DateTime dateTime)
        {
            // Example: a System.DateTime 1.5 s after offset is 15,000,000 ticks, giving timeStamp
            // 1 and a fraction of 5,000,000 / 10,000,000 = 0.5.
            this.timeStamp = (UInt32)((dateTime.Ticks - offset.Ticks) / TimeSpan.TicksPerSecond);
            this.fractionalTimeStamp = (dateTime.Ticks - offset.Ticks) % (TimeSpan.TicksPerSecond) 
                                        / (double)TimeSpan.TicksPerSecond;
        }

        public DateTime(DateTime dateTime)
            : this(dateTime.GetTimeStamp(), dateTime.GetFractionalTimeStamp())
        {
        }

        public DateTime(UInt32 timeStamp, double fractionalTimeStamp)
        {
            this.timeStamp = timeStamp;
            this.fractionalTimeStamp = fractionalTimeStamp;

            // Moves whole seconds out of the fraction: (10, 2.25) becomes 10 + 2 = 12 seconds with
            // a fraction of 0.25.
            this.timeStamp += (UInt32)Math.Floor(fractionalTimeStamp); 
            this.fractionalTimeStamp -= Math.Floor(fractionalTimeStamp);
        }

        public bool Equals(DateTime dateTime)
        {
            // The fractions are compared as exact doubles, so values that differ by any rounding
            // error are unequal.
            if (this.GetTimeStamp().Equals(dateTime.GetTimeStamp()))
                return this.GetFractionalTimeStamp().Equals(dateTime.GetFractionalTimeStamp());

            return false;
        }

        public UInt32 GetTimeStamp()
        {
            return this.timeStamp;
        }

        public double GetFractionalTimeStamp()
        {
            return this.fractionalTimeStamp;
        }

        /// <summary>
        /// Only stamps below minTimeStamp get the offset added. Stamps at or above minTimeStamp stay
        /// unchanged.
        /// </summary>
        public void ConvertSystemTimeToUTC(UInt32 systemTimeOffset)
        {
            if (this.timeStamp < minTimeStamp)
                this.timeStamp += systemTimeOffset;
        }

        public System.DateTime GetDateTime()
        {
            // The uint stamp times a long tick count is computed as long, so the seconds do not
            // wrap; the fraction is truncated to whole ticks, and (1, 0.5) gives offset plus
            // 15,000,000 ticks.
            return new System.DateTime((this.timeStamp * TimeSpan.TicksPerSecond + this.offset.Ticks) +
                                       (long)(this.fractionalTimeStamp * TimeSpan.TicksPerSecond),
                                       DateTimeKind.Utc);
        }

        public override string ToString()
        {
            return this.GetDateTime().ToString();
        }

        public void Add(DateTime dateTime)
        {
            this.timeStamp += dateTime.GetTimeStamp();
            this.fractionalTimeStamp += dateTime.GetFractionalTimeStamp();

            // Carries a fraction sum of one or more, e.g. 0.75 + 0.5 = 1.25 adds 1 second and
            // leaves 0.25.
            this.timeStamp += (UInt32)Math.Floor(fractionalTimeStamp);
            this.fractionalTimeStamp -= Math.Floor(fractionalTimeStamp);
        }

        public void Add(UInt32 timeStamp)
        {
            this.Add(new DateTime(timeStamp));
        }

        public void Add(double fractionalTimeStamp)
        {
            // Going through the normalizing constructor splits an input such as 1.75 into 1 second
            // and 0.75 before it is added.
            this.Add(new DateTime(0, fractionalTimeStamp));
        }

        public int CompareTo(DateTime t1)
        {
            int ret;

            // Equal seconds fall back to the fraction; otherwise the seconds alone decide the
            // result.
            if (this.timeStamp == t1.GetTimeStamp())
                ret = this.fractionalTimeStamp.CompareTo(t1.GetFractionalTimeStamp());
            else if (this.timeStamp > t1.GetTimeStamp())
                ret = 1;
            else
                ret = -1;

            return ret;
        }
    }
}
