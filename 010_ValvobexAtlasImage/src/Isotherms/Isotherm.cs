#region Using Directives

using System;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;
using Color = System.Drawing.Color;

#endregion

namespace Valvobex.Atlas.Image.Isotherms
{
    /// <summary>
    /// Base isotherms class that is either <see cref="IsothermBelow"/>, <see cref="IsothermAbove"/> or <see cref="IsothermInterval"/>.
    /// </summary>
    public abstract class Isotherm
    {
        internal readonly IIsotherm _isotherm;

        /// <summary>
        /// Every property reads and writes this wrapped Cronos isotherm directly; nothing is cached
        /// in this class.
        /// </summary>
        internal Isotherm(IIsotherm isotherm)
        {
            _isotherm = isotherm;
        }
        internal int Identity { get { return _isotherm.Identifier; } }


        /// <summary>Copies the appearance and color settings from this isotherm to another.</summary>
        internal void CopySettingsTo(ref Isotherm dst)
        {
            dst.Appearance = Appearance;
            dst.Color = Color;
            dst._isotherm.ContrastColor = _isotherm.ContrastColor;
        }
        ///<summary>
        ///Gets the type of the isotherm, if it's an instance of Isotherm you can get this, but IsothermInterval, IsothermAbove
        ///or IsothermBelow is generally more practical to use.
        ///</summary>
        public Valvobex.Atlas.Image.Isotherms.IsothermType IsothermType
        {
            get
            {
                switch (_isotherm.Type)
                {
                    case Cronos.IR.Formats.IsothermType.Above:
                        return IsothermType.Above;
                    case Cronos.IR.Formats.IsothermType.Below:
                        return IsothermType.Below;
                    case Cronos.IR.Formats.IsothermType.Interval:
                        return IsothermType.Interval;
                    default:
                        // A Cronos type other than Above, Below or Interval throws and is not
                        // mapped to a default.
                        throw new ArgumentOutOfRangeException();
                }
            }
            protected set
            {
                switch (value)
                {
                    case Isotherms.IsothermType.Above:
                        _isotherm.Type = Cronos.IR.Formats.IsothermType.Above;
                        break;
                    case Isotherms.IsothermType.Below:
                        _isotherm.Type = Cronos.IR.Formats.IsothermType.Below;
                        break;
                    case Isotherms.IsothermType.Interval:
                        _isotherm.Type = Cronos.IR.Formats.IsothermType.Interval;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
                // Changed is raised even when the type is set to its current value.
                IsothermEventArgs e = new IsothermEventArgs(this);
                OnChanged(e);
            }
        }

        private static ContrastColor ConvertCronosContrastColorToAtlas(
            Cronos.IR.Formats.ContrastColor color)
        {
            switch (color)
            {
                case Cronos.IR.Formats.ContrastColor.Red:
                    return Isotherms.ContrastColor.Red;
                case Cronos.IR.Formats.ContrastColor.Blue:
                    return Isotherms.ContrastColor.Blue;
                case Cronos.IR.Formats.ContrastColor.Green:
                     return Isotherms.ContrastColor.Green;
                case Cronos.IR.Formats.ContrastColor.Yellow:
                     return Isotherms.ContrastColor.Yellow;
                case Cronos.IR.Formats.ContrastColor.Cyan:
                     return Isotherms.ContrastColor.Cyan;
                case Cronos.IR.Formats.ContrastColor.Magenta:
                     return Isotherms.ContrastColor.Magenta;
                case Cronos.IR.Formats.ContrastColor.Grey:
                     return Isotherms.ContrastColor.Grey;
                case Cronos.IR.Formats.ContrastColor.Palette1:
                     return Isotherms.ContrastColor.Palette1;
                case Cronos.IR.Formats.ContrastColor.Palette2:
                     return Isotherms.ContrastColor.Palette2;
                case Cronos.IR.Formats.ContrastColor.YCbCr:
                     return Isotherms.ContrastColor.YCbCr;
                default:
                     throw new ArgumentOutOfRangeException();
            }
        }

        private static Cronos.IR.Formats.ContrastColor ConvertAtlasContrastColorToCronos(ContrastColor color)
        {
            switch(color)
            {
                case Isotherms.ContrastColor.Red:
                    return Cronos.IR.Formats.ContrastColor.Red;
                case Isotherms.ContrastColor.Blue:
                    return Cronos.IR.Formats.ContrastColor.Blue;
                case Isotherms.ContrastColor.Green:
                    return Cronos.IR.Formats.ContrastColor.Green;
                case Isotherms.ContrastColor.Yellow:
                    return Cronos.IR.Formats.ContrastColor.Yellow;
                case Isotherms.ContrastColor.Cyan:
                    return Cronos.IR.Formats.ContrastColor.Cyan;
                case Isotherms.ContrastColor.Magenta:
                    return Cronos.IR.Formats.ContrastColor.Magenta;
                case Isotherms.ContrastColor.Grey:
                    return Cronos.IR.Formats.ContrastColor.Grey;
                case Isotherms.ContrastColor.Palette1:
                    return Cronos.IR.Formats.ContrastColor.Palette1;
                case Isotherms.ContrastColor.Palette2:
                    return Cronos.IR.Formats.ContrastColor.Palette2;
                case Isotherms.ContrastColor.YCbCr:
                    return Cronos.IR.Formats.ContrastColor.YCbCr;
                default:
                    throw new ArgumentOutOfRangeException("Contrast color");
            }
        }

        /// <summary>
        /// Set to true by the ContrastColor property setter and never reset in this class.
        /// </summary>
        internal bool IsUsingCustomContrastColor { get; set; }

        /// <summary>
        /// Sets the contrast color. Using this method instead of <see cref="ContrastColor"/> will cause full support for 
        /// all enumeration values in that the
        /// custom contrast color flag isn't set. Don't use this for newly created images, use ContrastColor instead.
        /// </summary>
        /// <param name="color">The color to use.</param>
        internal void SetContrastColor(ContrastColor color)
        {
            // Unlike the ContrastColor property, this method raises no Changed event.
            _isotherm.ContrastColor = ConvertAtlasContrastColorToCronos(color);
        }

        ///<summary>
        ///Gets or sets the color used when coloring the pixels identified by the isotherm and the fillmode is set to Contrast.
        ///</summary>
        ///<remarks>
        ///This has no effect when fillmode is not set to Contrast.
        ///</remarks>
        public ContrastColor ContrastColor
        {
            get
            {
                return ConvertCronosContrastColorToAtlas(_isotherm.ContrastColor);
            }
            set
            {
                // The flag is set before the value is converted, so it stays true even when the
                // conversion throws on an unknown value.
                IsUsingCustomContrastColor = true;
                _isotherm.ContrastColor = ConvertAtlasContrastColorToCronos(value);
                IsothermEventArgs e = new IsothermEventArgs(this);
                OnChanged(e);
            }
        }
        ///<summary>
        ///Gets or sets the fillmode to use when coloring pixels that match the isotherm criteria.
        ///</summary>
        public Appearance Appearance
        {
            get
            {
                switch (_isotherm.FillMode)
                {
                    case IsothermFillMode.Solid:
                        return Appearance.Solid;
                    case IsothermFillMode.Contrast:
                        return Appearance.Contrast;
                    case IsothermFillMode.Palette:
                        return Appearance.Palette;
                    case IsothermFillMode.Linked:
                        return Appearance.Linked;
                    case IsothermFillMode.FollowY:
                        return Appearance.FollowY;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                switch (value)
                {
                    case Appearance.Solid:
                        _isotherm.FillMode = IsothermFillMode.Solid;
                        break;
                    case Appearance.Contrast:
                        _isotherm.FillMode = IsothermFillMode.Contrast;
                        break;
                    case Appearance.Palette:
                        _isotherm.FillMode = IsothermFillMode.Palette;
                        break;
                    case Appearance.Linked:
                        _isotherm.FillMode = IsothermFillMode.Linked;
                        break;
                    case Appearance.FollowY:
                        _isotherm.FillMode = IsothermFillMode.FollowY;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException("value");
                }
                // Changed is raised on every assignment, even when the value is the same, unlike
                // Color.
                IsothermEventArgs e = new IsothermEventArgs(this);
                OnChanged(e);
            }
        }
        ///<summary>
        ///Gets or sets the color used when the appearance is set to solid.
        ///</summary>
        public Color Color
        {
            get
            {
                return _isotherm.Color;
            }
            set
            {
                // Changed is raised only when the colour actually differs.
                if (value != _isotherm.Color)
                {
                    _isotherm.Color = value;
                    IsothermEventArgs e = new IsothermEventArgs(this);
                    OnChanged(e);
                }
            }
        }

        internal event EventHandler<IsothermEventArgs> Changed;

        /// <summary>
        /// Raises the <see cref="E:Changed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="Valvobex.Atlas.Image.Isotherms.IsothermEventArgs"/> instance containing the event data.</param>
        protected void OnChanged(IsothermEventArgs e)
        {
            EventHandler<IsothermEventArgs> handler = Changed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>Gets the min and max temperature values if the isotherm type is interval.</summary>
        /// <param name="min">The minimum temperature in Kelvin.</param>
        /// <param name="max">The maximum temperature in Kelvin.</param>
        public void GetIntervalMinMaxValues(ref double min, ref double max)
        {
            // For Above and Below isotherms both limits hold the same threshold, because
            // SetAboveValue and SetBelowValue write one value to both.
            max = _isotherm.Max;
            min = _isotherm.Min;
        }

        /// <summary>Gets the threshold temperature above which the test is true if the isotherm type is Above.</summary>
        /// <returns>Returns threshold temperature in Kelvin for IsothermType.Above.</returns>
        public double GetAboveValue()
        {
            // Min and Max are equal for an Above isotherm, so reading Min gives its threshold.
            return _isotherm.Min;
        }

        /// <summary>Gets the threshold temperature below which the test is true if the isotherm type is Below.</summary>
        /// <returns>Returns threshold temperature in Kelvin for IsothermType.Below.</returns>
        public double GetBelowValue()
        {
            return _isotherm.Max;
        }

        /// <summary>Sets min and max temperatures if the isotherm type is Interval.</summary>
        /// <param name="min">The minimum temperature in Kelvin.</param>
        /// <param name="max">The maximum temperature in Kelvin.</param>
        internal void SetIntervalMinMaxValues(double min, double max)
        {
            // The order is not checked, so min greater than max is stored as given. Both values
            // are written before one Changed event is raised.
            _isotherm.Max = max;
            _isotherm.Min = min;
            IsothermEventArgs e = new IsothermEventArgs(this);
            OnChanged(e);
        }

        /// <summary>Sets the threshold temperature above which the test is true if the isotherm type is Above.</summary>
        /// <param name="val">The threshold temperature in Kelvin.</param>
        internal void SetAboveValue(double val)
        {
            // Both bounds are set to the threshold, so GetAboveValue and GetBelowValue return the
            // same value.
            SetIntervalMinMaxValues(val, val);
        }
        /// <summary>Sets the threshold temperature below which the test is true if the isotherm type is Below.</summary>
        /// <param name="val">The threshold temperature in Kelvin.</param>
        internal void SetBelowValue(double val)
        {
            SetIntervalMinMaxValues(val, val);
        }
    }

    ///<summary>
    ///Isotherms are used for labeling pixels in an image meeting certain criteria such as above, below or in a temperature interval. 
    ///One image can have many isotherms of different types.
    ///</summary>
    ///<example>
    ///<code>
    ///this.thermalImageViewer1.ImageSource = this.thermalImageFile;
    ///--------------------------
    ///IsothermAbove isothermAbove;
    ///// add an isotherm to the visible image in the viewer.
    ///// isotherm colors all pixels at or above the specified
    ///// temperature with the same color.
    ///isothermAbove = _f.AddIsothermAbove(red);
    ///isothermAbove.Color = System.Drawing.Color.Red;
    ///isothermAbove.Threshold = isothermAbove.GetAboveValue() + 20;
    ///--------------------------
    ///// add an "isothermbelow" to the image that was loaded 
    ///// called "thermalImageFile"
    ///IsothermBelow isothermBelow;
    ///isothermBelow = thermalImgFile.AddIsothermBelow();
    ///isothermBelow.Color = Color.Red;
    ///isothermBelow.Threshold = isothermBelow.GetBelowValue() + 20;
    ///--------------------------
    ///// add an "isothermInterval"
    ///// isotherm colors all pixels within an inclusive temperature
    ///// interval with the same color.
    /////
    ///IsothermInterval isothermInterval;
    ///isothermInterval = _f.AddIsothermInterval();
    ///isothermInterval.Color = Color.Red;
    ///// note: these statements do not work until after image loads:
    ///double min, max = 0;
    ///isothermInterval.GetIntervalMinMaxValues(ref min, ref max);
    ///isothermInterval.SetIntervalMinMaxValues(min + 30, max -30);
    ///</code>
    ///</example>
    public class IsothermAbove : Isotherm
    {
        internal IsothermAbove(IIsotherm isotherm)
            : base(isotherm)
        {
        }
        /// <summary>
        /// Gets or sets the above temperature threshold value. <seealso cref="GetAboveValue"/>.
        /// </summary>
        /// <remarks>
        /// if set above the temperature range of the image <see cref="Calibration.GetSpan"/> it will not have any
        /// effect on the image. In the visible image this isotherm will not have any effect. 
        /// you can set this only after a thermal file is loaded, it has been assigned to a thermal image viewer and the
        /// valid range has been validated. see <see cref="Calibration.GetSpan"/>
        /// for an example.
        /// </remarks>
        public virtual double Threshold
        {
            get
            {
                return GetAboveValue();
            }
            set { SetAboveValue(value); }
        }
    }

    ///<summary>
    ///Isotherms are used for labeling pixels in an image meeting certain criteria such as above, below or inside a temperature interval. 
    ///One image can have many isotherms of different types.
    ///</summary>
    ///<example>
    ///<code>
    ///this.thermalImageViewer1.ImageSource = this.thermalImageFile;
    ///--------------------------
    ///IsothermAbove isothermAbove;
    ///isothermAbove = _f.AddIsothermAbove(red);
    ///isothermAbove.Color = System.Drawing.Color.Red;
    ///isothermAbove.Threshold = isothermAbove.GetAboveValue() + 20;
    ///--------------------------
    ///IsothermBelow isothermBelow;
    ///isothermBelow = thermalImgFile.AddIsothermBelow();
    ///isothermBelow.Color = Color.Red;
    ///isothermBelow.Threshold = isothermBelow.GetBelowValue() + 20;
    ///--------------------------
    ///IsothermInterval isothermInterval;
    ///isothermInterval = _f.AddIsothermInterval();
    ///isothermInterval.Color = Color.Red;
    ///// note: these statements do not work until after image loads:
    ///double min, max = 0;
    ///isothermInterval.GetIntervalMinMaxValues(ref min, ref max);
    ///isothermInterval.SetIntervalMinMaxValues(min + 30, max -30);
    ///</code>
    ///</example>
    public class IsothermBelow : Isotherm
    {
        internal IsothermBelow(IIsotherm isotherm)
            : base(isotherm)
        {
        }
        /// <summary>
        /// Gets or sets the below temperature threshold value. <seealso cref="GetBelowValue"/>.
        /// </summary>
        /// <remarks>
        /// if set below the temperature range of the image <see cref="Calibration.GetSpan"/> it will not have any
        /// effect on the image. In the visible image, this isotherm will not have any effect. 
        /// you can set this only after a thermal file is loaded, it has been assigned to a 
        /// viewer and the valid range has been validated. see <see cref="Calibration.GetSpan"/>
        /// for an example.
        /// </remarks>
        public virtual double Threshold
        {
            get
            {
                return GetBelowValue();
            }
            set { SetBelowValue(value); }
        }
    }

    ///<summary>
    ///Isotherms are used for labeling pixels in an image meeting certain criteria such as above, below or in a temperature interval. 
    ///One image can have many isotherms of different types.
    ///</summary>
    ///<example>
    ///<code>
    ///this.thermalImageViewer1.ImageSource = this.thermalImageFile;
    ///--------------------------
    ///IsothermAbove isothermAbove;
    ///// add an isotherm to the visible image in the viewer.
    ///// isotherm colors all pixels at or above the specified
    ///// temperature with the same color.
    ///isothermAbove = _f.AddIsothermAbove(red);
    ///isothermAbove.Color = System.Drawing.Color.Red;
    ///isothermAbove.Threshold = isothermAbove.GetAboveValue() + 20;
    ///--------------------------
    ///IsothermBelow isothermBelow;
    ///isothermBelow = thermalImgFile.AddIsothermBelow();
    ///isothermBelow.Color = Color.Red;
    ///isothermBelow.Threshold = isothermBelow.GetBelowValue() + 20;
    ///--------------------------
    ///// add an "isothermInterval"
    ///// isotherm colors all pixels within an inclusive temperature
    ///// interval with the same color.
    /////
    ///IsothermInterval isothermInterval;
    ///isothermInterval = _f.AddIsothermInterval();
    ///isothermInterval.Color = Color.Red;
    ///// note: these statements do not work until after image loads:
    ///double min, max = 0;
    ///isothermInterval.GetIntervalMinMaxValues(ref min, ref max);
    ///isothermInterval.SetIntervalMinMaxValues(min + 30, max -30);
    ///</code>
    ///</example>
    public class IsothermInterval : Isotherm
    {
        internal IsothermInterval(IIsotherm isotherm)
            : base(isotherm)
        {
        }
        /// <summary>
        /// Returns or sets the temperature interval where the isotherm is above the minimum threshold and below the maximum.
        /// Setting it to null is not allowed.
        /// </summary>
        /// <example><code>
        ///IsothermInterval interval = _f.AddIsothermInterval(); 
        ///interval.Color = Color.Red; 
        ///// Resizes the first available isotherm interval so it's 30 degrees shorter
        ///_f.Isotherms.Interval.Interval = new Range&lt;double&gt;(
        ///    _f.Isotherms.Interval.Interval.Minimum + 30, 
        ///    _f.Isotherms.Interval.Interval.Maximum - 30);
        /// </code></example>
        public virtual Range<double> Interval
        {
            get
            {
                // A new Range is returned on every read, so changing its Minimum or Maximum does
                // not change the isotherm; assign Interval to apply changes.
                return new Range<double>(_isotherm.Min, _isotherm.Max);
            }
            set
            {
                if (value == null)
                {
                    // Throws InvalidOperationException rather than ArgumentNullException.
                    throw new InvalidOperationException();
                }
                SetIntervalMinMaxValues(value.Minimum, value.Maximum);
            }
        }
    }

    /// <summary>
    /// this class is used to apply peculiarities to the alarm isotherm interval.
    /// </summary>
    public class AlarmIsothermInterval : IsothermInterval
    {
        internal AlarmIsothermInterval(IIsotherm isotherm)
            : base(isotherm)
        {
        }

        /// <summary>
        /// Gets the temperature interval of the alarm isotherm. Setting it is not supported.
        /// </summary>
        public override Range<double> Interval
        {
            get
            {
                return new Range<double>(_isotherm.Min, _isotherm.Max);
            }
            // The setter always throws. The limits can still change through the internal
            // SetIntervalMinMaxValues.
            set
            {
                throw new InvalidOperationException("Alarm isotherm Interval is adjusted by a formula and cannot be changed from outside.");
            }
        }
    }

    /// <summary>
    /// This class is used when setting the isotherm above for the alarm isotherm.
    /// </summary>
    public class AlarmIsothermAbove : IsothermAbove
    {
        internal AlarmIsothermAbove(IIsotherm isotherm)
            : base(isotherm)
        {
        }

        /// <summary>
        /// Gets the above temperature threshold value of the alarm isotherm. Setting it is not supported.
        /// </summary>
        public override double Threshold
        {
            get
            {
                return GetAboveValue();
            }
            // The setter always throws, even with the current value. The base class remains
            // reachable through the internal SetAboveValue.
            set
            {
                throw new InvalidOperationException("Alarm isotherm Above is adjusted by a formula and cannot be changed from outside.");
            }
        }
    }

    /// <summary>
    /// This class is used to when adjusting the alarm isotherm below.
    /// </summary>
    public class AlarmIsothermBelow : IsothermBelow
    {
        internal AlarmIsothermBelow(IIsotherm isotherm)
            : base(isotherm)
        {
        }

        /// <summary>
        /// Gets the below temperature threshold value (in Kelvin) of the alarm isotherm. Setting it is not supported.
        /// </summary>
        public override double Threshold
        {
            get
            {
                return GetBelowValue();
            }
            // The setter always throws; internal code can still use SetBelowValue.
            set
            {
                throw new InvalidOperationException("Alarm isotherm Below is adjusted by a formula and cannot be changed from outside.");
            }
        }
    }
}
