using Xunit;
using FitDateTime = Dynastream.Fit.DateTime;

namespace Cynovex.Tests
{
    public class FitDateTimeTests
    {
        [Fact]
        public void ConvertsBothWaysFromTheFitEpoch()
        {
            var when = new System.DateTime(2026, 3, 1, 6, 30, 15, 500, System.DateTimeKind.Utc);
            var fit = new FitDateTime(when);

            Assert.Equal(0.5, fit.GetFractionalTimeStamp(), 6);
            Assert.Equal(when, fit.GetDateTime());
            Assert.Equal(new System.DateTime(1989, 12, 31, 0, 1, 30, System.DateTimeKind.Utc), new FitDateTime(90).GetDateTime());
        }

        [Fact]
        public void CarriesWholeSecondsOutOfTheFraction()
        {
            var t = new FitDateTime(10, 2.5);
            Assert.Equal(12u, t.GetTimeStamp());
            Assert.Equal(0.5, t.GetFractionalTimeStamp(), 9);

            t.Add(new FitDateTime(0, 0.75));
            Assert.Equal(13u, t.GetTimeStamp());
            Assert.Equal(0.25, t.GetFractionalTimeStamp(), 9);
        }

        [Fact]
        public void OrdersBySecondsThenFractionAndOffsetsOnlySystemTimes()
        {
            Assert.Equal(-1, new FitDateTime(5, 0.9).CompareTo(new FitDateTime(6, 0.1)));
            Assert.Equal(1, new FitDateTime(6, 0.2).CompareTo(new FitDateTime(6, 0.1)));
            Assert.True(new FitDateTime(6, 0.1).Equals(new FitDateTime(6, 0.1)));

            var system = new FitDateTime(100);
            system.ConvertSystemTimeToUTC(1000);
            Assert.Equal(1100u, system.GetTimeStamp());
            var utc = new FitDateTime(0x10000000);
            utc.ConvertSystemTimeToUTC(1000);
            Assert.Equal(0x10000000u, utc.GetTimeStamp());
        }
    }
}
