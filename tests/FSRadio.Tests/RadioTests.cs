using Xunit;

namespace FSRadio.Tests
{
    /// <summary>The range rules of the station list (job 1) and the distance-failure effect (job 13).</summary>
    [Collection("Program")]
    public class RadioTests
    {
        [Fact]
        public void Job1_Job13_StationIsReceivedOnlyWithinLineOfSight()
        {
            // A station one degree of latitude north: 60 NM.
            double distance = Tools.DistanceBetween(51, 0, 50, 0, DistanceUnit.NauticalMiles);
            Assert.InRange(distance, 59.9, 60.2);
            Assert.InRange(Tools.DistanceBetween(51, 0, 50, 0, DistanceUnit.Feet), 364000, 366000);
            // Heard from 2500 ft above a 1000 ft station (100 NM horizon), lost at 400 ft above a 100 ft one (37 NM).
            Assert.True(distance <= Tools.LineofSight(1000, 2500));
            Assert.False(distance <= Tools.LineofSight(100, 400));
        }
    }
}
