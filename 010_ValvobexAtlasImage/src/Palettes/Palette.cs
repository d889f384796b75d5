using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Valvobex.Cronos;
using Valvobex.Cronos.IR.Formats;
using System.ComponentModel;
using System.Security.Permissions;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Valvobex.Atlas.Image.Palettes
{
    /// <summary>
    /// Holds information about a palette.
    /// An instance of this class is returned from <see cref="PaletteManager.FromString"/>, <see cref="PaletteManager.Open(string)"/> 
    /// and <see cref="PaletteManager.Open(System.IO.Stream)"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))] 
	public class Palette
	{
        /// <summary>
        /// Holds a palette only when the instance was built from an IPalette; otherwise it is null.
        /// </summary>
        private readonly Valvobex.Cronos.IR.Formats.IPalette _palette;

        private readonly IrsdkWrapper _irsdk;
        /// <summary>
        /// A palette built from an IrsdkWrapper reads the current frame every time, so its values
        /// follow frame changes. If the frame is not an IPalette, this returns null and the
        /// properties throw.
        /// </summary>
        private Valvobex.Cronos.IR.Formats.IPalette CronosPalette
        {
            get
            {                
                if (_irsdk != null)
                {
                    return _irsdk.Frame as Valvobex.Cronos.IR.Formats.IPalette;
                }
                else
                {
                    return _palette;    
                }
            }
        }
        internal Palette(Valvobex.Cronos.IR.Formats.IPalette palette)
        {
            _palette = palette;
        }

        internal Palette(IrsdkWrapper image)
        {
            _irsdk = image;
        }

        internal IPalette GetPalette()
        {
            return CronosPalette;
        }

		/// <summary>
		/// Holds the name of the palette.
		/// </summary>
		/// <remarks>
		/// You can use this print to some appropriate place.
		/// </remarks>
		public string Name
        {
            get
            {
                return CronosPalette.PaletteIdentifier;
            }
            set
            {
                // Setting the same value again does nothing and raises no Changed event.
                if (value == this.Name)
                {
                    return;
                }
                CronosPalette.PaletteIdentifier = value;
                this.RaiseChangedEvent();
            }
        }
		/// <summary>
		/// Holds the version number of the palette in string. This is not used by cronos.
		/// </summary>
        public string Version
        {
            get
            {
                return CronosPalette.PaletteVersion;
            }
            set
            {
                if (value == this.Version)
                {
                    return;
                }
                CronosPalette.PaletteVersion = value;
                this.RaiseChangedEvent();
            }
        }
		/// <summary>
		/// Holds the color to be displayed for pixel values below span.
		/// </summary>
        public Color UnderflowColor
        {
            get
            {
                return CronosPalette.SpecialColorUnderflow;
            }
            set
            {
                if (value == this.UnderflowColor)
                {
                    return;
                }
                CronosPalette.SpecialColorUnderflow = value;
                this.RaiseChangedEvent();
            }
        }
		/// <summary>
		/// Holds the color to display for pixel values above span.
		/// </summary>
		public Color OverflowColor
        {
            get
            {
                return CronosPalette.SpecialColorOverflow;
            }
            set
            {
                if (value == this.OverflowColor)
                {
                    return;
                }
                CronosPalette.SpecialColorOverflow = value;
                this.RaiseChangedEvent();
            }
        }
		/// <summary>
		/// Holds the color to display for invalid pixel values. 
		/// </summary>
		/// <remarks>For the Execuitve this will be displayed for pixelvalues under the measurment current range. For Cronos Sdk it will be displayed for pixels that are lower than the palette's span.</remarks>
		public Color BelowSpanColor
        {
            get
            {
                return CronosPalette.SpecialColorBelowSpan;
            }
            set
            {
                if (value == this.BelowSpanColor)
                {
                    return;
                }
                CronosPalette.SpecialColorBelowSpan = value;
                this.RaiseChangedEvent();
            }
        }
		/// <summary>
		/// Holds the color to display for invalid pixel values. 
		/// </summary>
		/// <remarks>For the Executive this will be displayed for pixel values higher the measurment current range. For the Cronos Sdk it will be displayed for pixel values above the palette's span.</remarks>
		public Color AboveSpanColor
        {
            get
            {
                return CronosPalette.SpecialColorAboveSpan;
            }
            set
            {
                if (value == this.AboveSpanColor)
                {
                    return;
                }
                CronosPalette.SpecialColorAboveSpan = value;
                this.RaiseChangedEvent();
            }
        }
		/// <summary>
		/// Signals if the palette is inverted or not.
		/// </summary>
		/// <remarks>If true the color index will be reversed, that is: PaletteColors[0] will be mapped to 
		/// PaletteColors[PaletteColors.Count-1].</remarks>
		public bool IsInverted
        {
            get
            {
                return CronosPalette.Inverted;
            }
            set
            {
                if (value == this.IsInverted)
                {
                    return;
                }
                CronosPalette.Inverted = value;
                this.RaiseChangedEvent();
            }
        }

		/// <summary>
		/// The palette's colors as a list. 
		/// </summary>
		/// <remarks>Changing the size of the collection is not supported. Changing it to a list with a different size 
		/// than 256 will result in an exception being thrown when it is about to 
		/// be used. You can however add more colors to it.</remarks>
		public List<Color> PaletteColors
        {
            get
            {
                return CronosPalette.PaletteColors;
            }
            set
            {
                // This compares references, not contents, so assigning a new list with the same
                // colours still raises Changed.
                if (value == PaletteColors)
                {
                    return;
                }
                // The list is stored as given, so later edits to it change the palette but raise
                // no event.
                CronosPalette.PaletteColors = value;
                this.RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Occurs when the palette is changed.
        /// </summary>
        public event EventHandler<PaletteChangedEventArgs> Changed;
        internal virtual void RaiseChangedEvent()
        {
            // The shared Empty instance is used because the event carries no data.
            PaletteChangedEventArgs e = PaletteChangedEventArgs.Empty;
            this.OnChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="E:Changed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="Valvobex.Atlas.Image.Palettes.PaletteChangedEventArgs"/> instance containing the event data.</param>
        protected void OnChanged(PaletteChangedEventArgs e)
        {
            // The handler is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            EventHandler<PaletteChangedEventArgs> handler = this.Changed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
	}
	/// <summary>
	/// This class is used for passing event arguments when the palette is changed.
	/// </summary>
	public class PaletteChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Event args with no extra information, used when palette is changed.
        /// </summary>
        public static readonly PaletteChangedEventArgs Empty = new PaletteChangedEventArgs();

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteChangedEventArgs"/> class. 
        /// </summary>
        public PaletteChangedEventArgs()
        {
        }
    }
}
