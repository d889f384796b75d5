/*
 * Holds colour data as plain value types: an empty event argument for palette changes, a byte
 * triple for Y/Cb/Cr, and a flat palette record whose char arrays carry MarshalAs sizes, so
 * interop marshaling gives them fixed inline lengths. The palette record stores its colours as
 * RGBA fields and exposes them as System.Drawing.Color, copying only red, green and blue in either
 * direction. It exposes its char arrays as strings. None of these types checks values or relates
 * them to each other; they only store and convert.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IR
{
    /// <summary>
	/// The palette has changed, so formatted frames need to be regenerated.
	/// </summary>
	public class PaletteChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new PaletteChangedEventArgs instance.
		/// </summary>
		public PaletteChangedEventArgs() 
		{
		}

		/// <summary>
		/// Contains no event data.
		/// </summary>
		new public static readonly PaletteChangedEventArgs Empty = new PaletteChangedEventArgs();
	}

    struct YCbCr
    {
        public byte Y;
        public byte Cr;
        public byte Cb;

        /// <summary>
        /// Parameters arrive as Y, Cb, Cr while the fields are declared Y, Cr, Cb; assignment is by
        /// name, so the values land in the right fields, but anything that reads the field layout
        /// sees Cr before Cb.
        /// </summary>
        public YCbCr(byte _Y, byte _Cb, byte _Cr)
        {
            Y = _Y;
            Cb = _Cb;
            Cr = _Cr;
        }
    }

    /// <summary>
    /// No StructLayout attribute is given, and C# structs default to sequential layout, so
    /// marshaling follows the field order declared below.
    /// </summary>
    struct MatrixPaletteData
    {
        private UInt32 _Version;
        private UInt16 _NoOfColors;
        private UInt16 _NoOfConstants;

        /// <summary>
        /// The bool and Char fields have no MarshalAs attribute, so their native sizes come from
        /// the runtime's default struct marshaling rather than from their managed sizes.
        /// </summary>
        private bool _Reversed;
        private bool _UseExtremes;

        private Char _ColorType;

        private RGBA _AboveSpanColor;
        private RGBA _BelowSpanColor;
        private RGBA _OverflowColor;
        private RGBA _UnderflowColor;
        private RGBA _IsothermColor1;
        private RGBA _IsothermColor2;

        private bool _IsothermTrans1;
        private bool _IsothermTrans2;

        private Char _Method;
        private Char _Stretch;

        /// <summary>
        /// SizeConst fixes the native inline length at 20 chars, whatever length the managed array
        /// has.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        private Char[] _Reserved;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private Char[] _Filename;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private Char[] _Description;

        public UInt32 Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        public UInt16 NoOfColors
        {
            get { return _NoOfColors; }
            set { _NoOfColors = value; }
        }

        public UInt16 NoOfConstants
        {
            get { return _NoOfConstants; }
            set { _NoOfConstants = value; }
        }

        public bool Reversed
        {
            get { return _Reversed; }
            set { _Reversed = value; }
        }

        public bool UseExtremes
        {
            get { return _UseExtremes; }
            set { _UseExtremes = value; }
        }

        public Char ColorType
        {
            get { return _ColorType; }
            set { _ColorType = value; }
        }

        /// <summary>
        /// The getter builds an opaque Color (alpha 255) from the stored R, G and B; the setter
        /// writes those three channels into the field in place and ignores value.A, so every other
        /// member of the RGBA field keeps its old value.
        /// </summary>
        public Color AboveSpanColor
        {
            get { return Color.FromArgb(_AboveSpanColor.R, _AboveSpanColor.G, _AboveSpanColor.B); }
            set { _AboveSpanColor.R = value.R; _AboveSpanColor.G = value.G; _AboveSpanColor.B = value.B; }
        }

        public Color BelowSpanColor
        {
            get { return Color.FromArgb(_BelowSpanColor.R, _BelowSpanColor.G, _BelowSpanColor.B); }
            set { _BelowSpanColor.R = value.R; _BelowSpanColor.G = value.G; _BelowSpanColor.B = value.B; }
        }

        public Color OverflowColor
        {
            get { return Color.FromArgb(_OverflowColor.R, _OverflowColor.G, _OverflowColor.B); }
            set { _OverflowColor.R = value.R; _OverflowColor.G = value.G; _OverflowColor.B = value.B; }
        }

        public Color UnderflowColor
        {
            get { return Color.FromArgb(_UnderflowColor.R, _UnderflowColor.G, _UnderflowColor.B); }
            set{ _UnderflowColor.R = value.R; _UnderflowColor.G = value.G; _UnderflowColor.B = value.B; }
        }

        public Color IsothermColor1
        {
            get { return Color.FromArgb(_IsothermColor1.R, _IsothermColor1.G, _IsothermColor1.B); }
            set { _IsothermColor1.R = value.R; _IsothermColor1.G = value.G; _IsothermColor1.B = value.B; }
        }

        public Color IsothermColor2
        {
            get { return Color.FromArgb(_IsothermColor2.R, _IsothermColor2.G, _IsothermColor2.B); }
            set { _IsothermColor2.R = value.R; _IsothermColor2.G = value.G; _IsothermColor2.B = value.B; }
        }

        public bool IsothermTrans1
        {
            get { return _IsothermTrans1; }
            set { _IsothermTrans1 = value; }
        }

        public bool IsothermTrans2
        {
            get { return _IsothermTrans2; }
            set { _IsothermTrans2 = value; }
        }

        public Char Method
        {
            get { return _Method; }
            set { _Method = value; }
        }

        public Char Stretch
        {
            get { return _Stretch; }
            set { _Stretch = value; }
        }

        public string Reserved
        {
            // new string over the whole array gives a string of the array's full length, embedded
            // '\0' padding included.
            get { return new string(_Reserved); }
            // ToCharArray returns an array exactly as long as value, not padded or cut to
            // SizeConst; a null value throws NullReferenceException.
            set { _Reserved = value.ToCharArray(); }
        }

        /// <summary>
        /// Same conversion as Reserved, over a 32-char buffer.
        /// </summary>
        public string Filename
        {
            get { return new string(_Filename); }
            set { _Filename = value.ToCharArray(); }
        }

        public string Description
        {
            get { return new string(_Description); }
            set { _Description = value.ToCharArray(); }
        }
    }
}
