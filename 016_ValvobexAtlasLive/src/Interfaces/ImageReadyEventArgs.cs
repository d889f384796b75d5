using System;
using System.Xml.Linq;

namespace Valvobex.Atlas.Live.Interfaces
{
	/// <summary>
	/// Data for one received frame. FrameCounter and LostImages are unsigned. Thermal and visual
	/// image sizes are kept separately, so the two need not match.
	/// </summary>
	public class ImageReadyEventArgs : EventArgs
	{
        /// <summary>
        /// Will be set when 2cons 3.x is connected to a das 1.x camera,
        /// otherwise it will be null
        /// </summary>
        public TriggerInfo? Trigger { get; set; }

		/// <summary>
		/// Sequence number.
		/// </summary>
		public uint FrameCounter { get; set; }

		/// <summary>
		/// Lost images.
		/// </summary>
		public uint LostImages { get; set; }

		/// <summary>
		/// Image size in bytes.
		/// </summary>
		public int SizeImageBuffer { get; set; }

		/// <summary>
		/// Raw image.
		/// </summary>
		public byte[] Image { get; set; }

		/// <summary>
		/// Extra metadata. Currenlty not used.
		/// </summary>
		public XElement XMLData { get; set; }

		/// <summary>
		/// Jpeg encoded raw-image, low quality, low resoltion. CONSIDERED AS DEPRECATED
		/// </summary>
		public byte[] Jpg { get; set; }

		/// <summary>
		/// Zoom factor. CONSIDERED AS DEPRECATED
		/// </summary>
		public float ZoomFactor { get; set; }

		/// <summary>
		/// PanX. CONSIDERED AS DEPRECATED
		/// </summary>
		public int PanX { get; set; }

		/// <summary>
		/// PanY. CONSIDERED AS DEPRECATED
		/// </summary>
		public int PanY { get; set; }

		public int FirstFusionX { get; set; }
		public int FirstFusionY { get; set; }

		public int LastFusionX { get; set; }
		public int LastFusionY { get; set; }

		public int WidthThermalImage { get; set; }

		public int HeightThermalImage { get; set; }

		public int WidthVisualImage { get; set; }

		public int HeightVisualImage { get; set; }
	}
}
