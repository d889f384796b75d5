using System;
using System.Windows;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public static class ResolutionConverterHelper
    {
        /// <summary>
        /// Fetches args from converter parameters; returns true if parameters are OK
        /// </summary>
        
        public static bool GetArgs(object value, object parameter, out ImageSource image, out int minSize, out BitmapScalingMode scalingMode)
        {
            // These defaults apply when the parameter is unset: a minimum of 200 and HighQuality
            // scaling.
            minSize = 200;
            scalingMode = BitmapScalingMode.HighQuality;
            image = value as ImageSource;
            if (image == null)
            {
                return false;
            }
            if (parameter != null && parameter != DependencyProperty.UnsetValue) // Can use "{x:Static DependencyProperty.UnsetValue}" in xaml
            {
                // if parameter is a string in format minSize,BitmapScalingMode split
                if (parameter is string)
                {
                    var param = (string)parameter;
                    var parameters = param.Split(',');
                    // The size is parsed with the current culture, and the scaling-mode name must
                    // match the enum member's case exactly.
                    minSize = int.Parse(parameters[0]);
                    if (parameters.Length > 1)
                    {
                        scalingMode = (BitmapScalingMode)Enum.Parse(typeof(BitmapScalingMode), parameters[1]);
                    }
                }
                else
                {
                    // A non-string parameter must be a boxed int, or the cast throws.
                    minSize = (int)parameter;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns inverse scale needed to make min dimenension equal to or larger than minSize
        /// </summary>
        public static double GetInvScale(ImageSource image, int minSize)
        {
            // A ratio below 1 means that side falls short of minSize. Returning the smaller ratio
            // brings the shorter side exactly to minSize, so 100x300 with 200 gives 0.5 and a
            // result of 200x600. A zero-size image returns 1.
            var heightRatio =  (double)(image.Height) / minSize;
            var widthRatio = (double)(image.Width) / minSize;
            // Make image into High quality image = minSize x minSize                        
            if (heightRatio < 1 || widthRatio < 1)
            {
                // Find smallest dimension and scale proportially based on that
                var smallest = (double)Math.Min(widthRatio, heightRatio);
                if (smallest != 0)
                    return smallest;
            }
            return 1.0;
        }
        
    }
}
