using System;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Measurement value formatter for on WPF UI.
    /// </summary>
    public static class MeasurementValueFormatter
    {
        /// <summary>
        /// Format a double in string with specified precision.
        /// </summary>
        /// <param name="value">value to format.</param>
        /// <param name="precision">precision to use.</param>
        /// <param name="removeLeadingZeroes">Whether to remove leading zeroes from the number.</param>
        public static string FormatValue(double value, int precision, bool removeLeadingZeroes)
        {
            //Allow all precision Eg
            //radiant temperatures is our most accurate result.
            //Eg +5.6789 rounds down to +5.68 
            //and + 5.6785 rounds up to + 5.69 - Similar to the Atlas SDK2.8
            try
            {
                // Only the final formatting uses the localized culture; the digit count on the
                // next line uses the current culture.
                var culture = LocalizedCulture.ForConverters;

                // The width of the integral part, including any minus sign, sets the minimum
                // precision. For example, 123.4 with precision 2 gets precision 3.
                var integralValue = value.ToString("F0");

                // value has more digits to the left of the decimal point than the precision requested
                // format the number with the precision of digits to th left of the decimal point
                if (precision < integralValue.Length)
                {
                    precision = integralValue.Length;
                }

                // Precision here is the number of decimals. For example, 0.5 with "F3" gives
                // "0.500".
                var stringValue = value.ToString("F" + precision, culture);

                int leftIndex = 0;
                // Counts leading '0' characters. For "0.500", leftIndex becomes 1.
                for (int index = 0; index < stringValue.Length; index++)
                {
                    if (stringValue[index] != '0')
                    {
                        break;
                    }

                    ++leftIndex;
                }

                int rightIndex = 0;
                // Counts trailing zeros. For "0.500", rightIndex becomes 2.
                for (int index = stringValue.Length - 1; index >= 0; index--)
                {
                    if (stringValue[index] != '0')
                    {
                        break;
                    }

                    ++rightIndex;
                }

                var decimalSign = culture.NumberFormat.NumberDecimalSeparator[0];

                // Steps back one place so that a zero is kept before the separator. For "0.500",
                // the result starts at "0.".
                if (leftIndex > 0 && stringValue[leftIndex] == decimalSign)
                {
                    leftIndex--;
                }

                // If only the separator is left at the end, it is dropped too. For "1.000", the
                // result is "1".
                if (stringValue[stringValue.Length - 1 - rightIndex] == decimalSign)
                {
                    rightIndex++;
                }

                var outcomeNumber = stringValue.Substring(leftIndex, stringValue.Length - leftIndex - rightIndex);

                return outcomeNumber;
            }
            catch (Exception)
            {
                // Any formatting failure falls back to the default ToString, with no precision
                // applied.
                return value.ToString();
            }
        }
    }
}
