using System;
using System.Drawing;

namespace Valvobex.Atlas.Image
{
	/// <summary>
	/// This class manages the (x,y) upper-left corner coordinates and the height and width of the region which is used with auto adjust feature.
	/// </summary>
    [Obsolete("Replaced with AutoGainControl.", true)]
    public class AutoAdjustRegion
    {
        /// <summary>
        /// The image argument is never stored; only irImage reaches the AutoGainControl, so every
        /// member here forwards to that one instance.
        /// </summary>
        internal AutoAdjustRegion(IrsdkWrapper image, ThermalImage irImage)
        {
            AutoGainControl = new AutoGainControl(irImage);
        }

        /// <summary>
        /// Sole state of this obsolete wrapper; the Obsolete attribute with error set to true makes
        /// any compiled use of AutoAdjustRegion a build error, so only reflection or prebuilt
        /// callers reach it.
        /// </summary>
        private AutoGainControl AutoGainControl { get; set; }

        /// <summary>
        /// Gets or sets the specific region of interset within the image
        /// </summary>
        /// <summary>
        /// This method gets the x, y coordinates of the upper-left corner, the width, and the height
        /// of the auto adjust region rectangle.
        /// Use the AutoAdjustRegion%.Region property to get the Rectangle coordinates.
        /// </summary>
        /// <example>
        /// <code>
        /// {C#}
        /// ThermalImageFile image = new ThermalImageFile("Test.jpg");
        /// image.AutoAdjustRegion.IsEnabled = true;
        /// Rectangle rectangle = new Rectangle(image.AutoAdjustRegion.Rectangle.Width/2, image.AutoAdjustRegion.Rectangle.Height/2, 100, 100);
        /// image.AutoAdjustRegion.Rectangle = rectangle;
        /// </code>
        /// <code>
        /// {VB}
        /// Dim image As ThermalImageFile
        /// image = New ThermalImageFile("Test.jpg")
        /// image.AutoAdjustRegion.IsEnabled = true
        /// Dim rectangle As Rectangle = New Rectangle(image.AutoAdjustRegion.Rectangle.Width / 2, image.AutoAdjustRegion.Rectangle.Height / 2, 100, 100)
        /// </code>
        /// </example>
        public Rectangle Rectangle
        {
            // Reads through to AutoGainControl, which returns Rectangle.Empty when the frame lacks
            // IAGC or there is no pipeline.
            get { return AutoGainControl.Rectangle;  }
            // A value set while the region is disabled is only remembered and is applied when
            // IsEnabled becomes true.
            set { AutoGainControl.Rectangle = value; }
        }

        /// <summary>
        /// This method gets the lower range (in degrees Celsius) used for auto adjust.
        /// </summary>
        /// <example>
        /// <code>
        /// {C#}
        /// ThermalImageFile image = new ThermalImageFile("Test.jpg");
        /// image.AutoAdjustRegion.IsEnabled = true;
        /// float lower = image.AutoAdjustRegion.LowerThreshold;
        /// </code>
        /// <code>
        /// {VB}
        /// Dim image As ThermalImageFile
        /// image = New ThermalImageFile("Test.jpg")
        /// image.AutoAdjustRegion.IsEnabled = true
        /// Dim lower As float = image.AutoAdjustRegion.LowerThreshold
        /// </code>
        /// </example>
        public float LowerThreshold
        {
            // Yields 0 when no pipeline exists, so 0 cannot tell "no image" from a real threshold
            // of 0.
            get { return AutoGainControl.LowerThreshold; }
            // Ignored silently when no pipeline exists.
            set { AutoGainControl.LowerThreshold = value; }
        }

        /// <summary>
        /// This method gets the upper range (in degrees Celsius) used for auto adjust.
        /// </summary>
        /// <example>
        /// <code>
        /// {C#}
        /// image.AutoAdjustRegion.IsEnabled = true;
        /// float upper = image.AutoAdjustRegion.UpperThreshold;
        /// </code>
        /// <code>
        /// {VB}
        /// image.AutoAdjustRegion.IsEnabled = true
        /// float lower = image.AutoAdjustRegion.UpperThreshold
        /// </code>
        /// </example>
        public float UpperThreshold
        {
            // Same fallback as LowerThreshold: 0 without a pipeline.
            get { return AutoGainControl.UpperThreshold; }
            set { AutoGainControl.UpperThreshold = value; }
        }

        /// <summary>
        /// This method gets whether or not the auto adjust region is enabled.
        /// </summary>
        /// <example>
        /// <code>
        /// {C#}
        /// image.AutoAdjustRegion.IsEnabled = true;
        /// </code>
        /// <code>
        /// {VB}
        /// image.AutoAdjustRegion.IsEnabled = true
        /// </code>
        /// </example>
        public bool IsEnabled
        {
            // Reports true whenever the frame or pipeline is missing, not only when a region is
            // active.
            get { return AutoGainControl.IsEnabled; }
            set { AutoGainControl.IsEnabled = value; }
        }
    }
}
