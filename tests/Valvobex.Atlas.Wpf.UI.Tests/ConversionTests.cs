/*
 * Runs TemperatureConverter.Convert over pairs of units and checks its range errors. It also
 * covers the Filter extension on a sequence of doubles, RoundTemperature and
 * MeasurementValueFormatter.FormatValue. The formatting tests switch the thread to the invariant
 * culture and restore the old culture in finally, so a decimal point is expected and later tests
 * keep their culture.
 */
using System;
using System.Globalization;
using System.Threading;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Extensions;
using Valvobex.Atlas.Wpf.UI.Helpers;
using TemperatureConverter = Valvobex.Atlas.Wpf.UI.Helpers.TemperatureConverter;
using Xunit;

// Temperature conversion, the profile value filter and the value formatting the measurement views use.
public class ConversionTests
{
    /// <summary>
    /// Worked case: 300 K is 26.85 °C, and 26.85 × 9/5 + 32 = 80.33 °F. The last row shows that
    /// converting a unit to itself returns the value unchanged, even below absolute zero. Results
    /// are compared to 2 decimal places.
    /// </summary>
    [Theory]
    [InlineData(100.0, TemperatureUnit.Celsius, TemperatureUnit.Fahrenheit, 212.0)]
    [InlineData(212.0, TemperatureUnit.Fahrenheit, TemperatureUnit.Celsius, 100.0)]
    [InlineData(0.0, TemperatureUnit.Kelvin, TemperatureUnit.Celsius, -273.15)]
    [InlineData(300.0, TemperatureUnit.Kelvin, TemperatureUnit.Fahrenheit, 80.33)]
    [InlineData(-500.0, TemperatureUnit.Celsius, TemperatureUnit.Celsius, -500.0)]
    public void TemperaturesConvertThroughKelvin(double value, TemperatureUnit from, TemperatureUnit to, double expected)
    {
        Assert.Equal(expected, TemperatureConverter.Convert(value, from, to), 2);
    }

    [Fact]
    public void ConversionRejectsTemperaturesBelowAbsoluteZeroAndUnknownUnits()
    {
        // -300 °C and -500 °F both lie below absolute zero (-273.15 °C, -459.67 °F), so both are
        // out of range. Signal is expected to be rejected as a source unit.
        Assert.Throws<ArgumentOutOfRangeException>(() => TemperatureConverter.Convert(-300, TemperatureUnit.Celsius, TemperatureUnit.Kelvin));
        Assert.Throws<ArgumentOutOfRangeException>(() => TemperatureConverter.Convert(-500, TemperatureUnit.Fahrenheit, TemperatureUnit.Celsius));
        Assert.Throws<NotImplementedException>(() => TemperatureConverter.Convert(1000, TemperatureUnit.Signal, TemperatureUnit.Celsius));
    }

    [Fact]
    public void FilterKeepsValuesWithinInclusiveBoundsAndDropsNaN()
    {
        // NaN fails both bound comparisons, so it is dropped. 2.0 and 3.0 stay because both bounds
        // are inclusive.
        var filtered = new[] { 1.0, 2.0, double.NaN, 2.5, 3.0, 4.0 }.Filter(2.0, 3.0);
        Assert.Equal(new[] { 2.0, 2.5, 3.0 }, filtered);
    }

    /// <summary>
    /// 99.5 keeps its decimal, while 123.46 loses it. -100.4 shows that a large negative value
    /// loses its decimal as well.
    /// </summary>
    [Theory]
    [InlineData(23.46, "23.5")]
    [InlineData(99.5, "99.5")]
    [InlineData(123.46, "123")]
    [InlineData(-100.4, "-100")]
    public void TemperaturesAboveNinetyNineAndAHalfLoseTheirDecimal(double value, string expected)
    {
        // The invariant culture makes the expected decimal separator a point, whatever culture the
        // machine uses.
        var culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal(expected, value.RoundTemperature());
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// 0.25 at precision 3 would print as "0.250" and 1.0 at precision 2 as "1.00". The trailing
    /// zeroes are removed, and then the separator left on its own.
    /// </summary>
    [Theory]
    [InlineData(5.6789, 2, "5.68")]
    [InlineData(0.25, 3, "0.25")]
    [InlineData(1.0, 2, "1")]
    [InlineData(123.4, 1, "123.4")]
    public void FormattedValuesDropTrailingZeroesAndAStrayDecimalSign(double value, int precision, string expected)
    {
        var culture = Thread.CurrentThread.CurrentUICulture;
        Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal(expected, MeasurementValueFormatter.FormatValue(value, precision, true));
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
