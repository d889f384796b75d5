/*
 * Checks the unit conversions with round values such as 273.15 K = 0 °C and 373.15 K = 212 °F. It
 * also checks the emissivity estimate from a reference with known value, including clamping and
 * the rejection of inputs on opposite sides of ambient.
 */
using System;
using Valvobex.Cronos.IR.Math;
using Xunit;

namespace Valvobex.Cronos.IR.Formats.Tests
{
    public class TemperatureTests
    {
        [Fact]
        public void Units_convert_between_kelvin_celsius_and_fahrenheit()
        {
            Assert.Equal(0, Temperature.KelvinToCelsius(273.15), 9);
            Assert.Equal(373.15, Temperature.CelsiusToKelvin(100), 9);
            Assert.Equal(212, Temperature.KelvinToFahrenheit(373.15), 9);
            Assert.Equal(373.15, Temperature.FahrenheitToKelvin(212), 9);
        }

        /// <summary>
        /// Each result is emissivity × (measured - ambient) / (known - ambient): (50 - 10) / (90 -
        /// 10) × 0.9 = 0.45. The second case gives 1.8, capped at 1.0. The third gives 0.001125,
        /// raised to 0.01. The fourth, -20 and -40 against 0, gives 0.5 × 0.8 = 0.4.
        /// </summary>
        [Theory]
        [InlineData(50, 0.9, 90, 10, 0.45)]
        [InlineData(90, 0.9, 50, 10, 1.0)]
        [InlineData(10.1, 0.9, 90, 10, 0.01)]
        [InlineData(-20, 0.8, -40, 0, 0.4)]
        public void Emissivity_is_scaled_by_radiation_above_ambient_and_clamped(double measured, double emissivity, double known, double ambient, double expected)
        {
            Assert.Equal(expected, EmissivityCalculator.CalculateEmissivityFromReferenceRadiation(measured, emissivity, known, ambient), 9);
        }

        [Fact]
        public void Emissivity_needs_both_radiations_on_one_side_of_ambient()
        {
            // Measured 50 lies above ambient 10, while known 5 lies below it.
            Assert.Throws<ArgumentException>(() => EmissivityCalculator.CalculateEmissivityFromReferenceRadiation(50, 0.9, 5, 10));
        }
    }
}
