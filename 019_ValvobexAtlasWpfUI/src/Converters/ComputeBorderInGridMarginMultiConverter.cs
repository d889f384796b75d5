using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Computes the margin that places the title border inside the image grid. When the measured
    /// title text is wider or taller than the image margins allow, the margin is pushed outward by
    /// the overflow.
    /// </summary>
    public class ComputeBorderInGridMarginMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var paramString = (string)parameter;

            var paramArray = paramString.Split(',');
            // The parameter holds four comma-separated numbers (left, top, right, bottom), parsed
            // with the invariant culture so "2.5" reads the same under any UI culture. Fewer than
            // four throws when they are indexed below.
            var paramMargin = paramArray.Select(s => double.Parse(s, NumberFormatInfo.InvariantInfo)).ToList();

            // NB - The order of these values is deterministic based on Grid_ImageTitleBorder.Margin
            var title = "";
            if (values[0] != DependencyProperty.UnsetValue)
            {
                // A numeric title is turned into text so that it can still be measured.
                title = values[0] as string ?? ((double) values[0]).ToString();
            }
            var gridScaleValue = (double)(DependencyProperty.UnsetValue == values[1] ? 0.0 : values[1]);
            var fontSize = (double)(DependencyProperty.UnsetValue == values[2] ? 0.0 : values[2]);
            var fontStretch = (FontStretch)values[3];
            var fontStyle = (FontStyle)values[4];
            var fontFamily = (FontFamily)values[5];
            var fontWeight = (FontWeight)values[6];
            var imageSize = (Size) values[7];
            var marginHoriz = (int)(values[8] != DependencyProperty.UnsetValue ? values[8] : 0);
            var marginVert = (int)(values[9] != DependencyProperty.UnsetValue ? values[9] : 0);
            // The eleventh value is optional. When it is absent, unset or zero, 30 units of
            // padding are added to the text width.
            var noMargin = (int)(values.Length > 10 && DependencyProperty.UnsetValue != values[10] ? values[10] : 0);

            //Used for the width of the transparent border
            var formattedText = new FormattedText(
               // the text to format
               title,
               // the culture for which the text is formatted
               CultureInfo.CurrentCulture,
               // defines the text direction (e.g. right-to-left)
               FlowDirection.LeftToRight,
               // defines the typeface of the text (e.g. font family)
               new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
               // the font size
               fontSize,
               // the foreground of the text
               Brushes.Black);

            var textwidth = noMargin == 0 ? formattedText.Width + 30 : formattedText.Width;

            // Since the border is wider that has to be taken into account for calculating the Margin
            var horisonalOffset = textwidth / gridScaleValue - (imageSize.Width - marginHoriz);
            // For example, text 150 wide plus 30 padding, at scale 2, image width 100 and
            // marginHoriz 20, gives 180/2 - 80 = 10. A negative result is clamped to 0, so the
            // margin only ever grows outward.
            horisonalOffset = horisonalOffset > 0 ? horisonalOffset : 0;

            //Since the border height = text height + 8 we have to add 8 for the grid padding
            var verticalOffset = (formattedText.Height + 8.0) / gridScaleValue - marginVert;
            verticalOffset = verticalOffset > 0 ? verticalOffset : 0;

            // Every parameter margin is divided by the grid scale so it keeps the same on-screen
            // size as the grid zooms.
            return new Thickness(-horisonalOffset + paramMargin[0] / gridScaleValue, 
                                 verticalOffset + paramMargin[1] / gridScaleValue,
                                 paramMargin[2] / gridScaleValue,
                                 -verticalOffset + paramMargin[3] / gridScaleValue);

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
