using System.Globalization;
using Valvobex.Atlas.Image.Helpers;
using Xunit;

namespace Valvobex.Atlas.Image.Tests
{
    public class GpsCoordinatesHelperTests
    {
        /// <summary>59.9996" shows as 60.00", so it is carried into the minutes and the degrees.</summary>
        [Fact]
        public void Seconds_that_round_to_sixty_are_carried()
        {
            Assert.Equal("N 11° 0' 0.00\"", GpsCoordinatesHelper.GetDMS(10.9999999, CoordinateType.Latitude, CultureInfo.InvariantCulture));
        }
    }
}
