/*
 * Holds fusion settings as plain values. Alpha, blending, color mode, contour size, pan, zoom,
 * rotation, region of interest, level span mode, mode and both reference point lists can be set
 * and read back with no range checks and no effect on any image. Reading or writing the XML form,
 * the thresholds, the original mode and the valid modes throws through ImagingEngine.NotAvailable,
 * and Apply and Store do nothing. A caller can therefore keep and return settings but never apply
 * them.
 */
using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class Fusion
    {
        public virtual float Alpha { get; set; }
        public virtual double Blending { get; set; }
        public virtual ColorMode ColorMode { get; set; }
        public virtual short ContourHeight { get; set; }
        public virtual short ContourWidth { get; set; }
        /// <summary>
        /// Neither direction of the XML form works: this and SetFusion both throw, so fusion
        /// settings can't be saved or restored as XML.
        /// </summary>
        public virtual global::System.Xml.Linq.XElement GetFusion() { throw ImagingEngine.NotAvailable("GetFusion"); }
        /// <summary>The stand-in image holds no visual image to fuse with.</summary>
        public virtual bool IsValid { get { return false; } }
        public virtual FusionLevelSpanMode LevelSpanMode { get; set; }
        public virtual FusionMode Mode { get; set; }
        public virtual FusionMode OriginalMode { get { throw ImagingEngine.NotAvailable("OriginalMode"); } }
        public virtual short PanX { get; set; }
        public virtual short PanY { get; set; }
        /// <summary>
        /// Null until ReferencePointsDC is set. The setter keeps the caller's list itself, so later
        /// changes to that list show through the property; the IR list below behaves the same.
        /// </summary>
        private global::System.Collections.Generic.List<Point> m_ReferencePointsDC;
        public virtual global::System.Collections.Generic.List<Point> ReferencePointsDC { get { return m_ReferencePointsDC; } set { m_ReferencePointsDC = value; } }
        private global::System.Collections.Generic.List<Point> m_ReferencePointsIR;
        public virtual global::System.Collections.Generic.List<Point> ReferencePointsIR { get { return m_ReferencePointsIR; } set { m_ReferencePointsIR = value; } }
        public virtual Rectangle RegionOfInterest { get; set; }
        public virtual double Rotation { get; set; }
        public virtual void SetFusion(global::System.Xml.Linq.XElement @xmlFusion) { throw ImagingEngine.NotAvailable("SetFusion"); }
        /// <summary>
        /// Thresholds can be neither set nor read: this and both threshold getters throw.
        /// </summary>
        public virtual void SetThreshold(FusionLevelSpanMode @mode, double @min, double @max) { throw ImagingEngine.NotAvailable("SetThreshold"); }
        public virtual double ThresholdMax { get { throw ImagingEngine.NotAvailable("ThresholdMax"); } }
        public virtual double ThresholdMin { get { throw ImagingEngine.NotAvailable("ThresholdMin"); } }
        public virtual bool UseBlending { get; set; }
        public virtual global::System.Collections.Generic.List<FusionMode> ValidModes { get { throw ImagingEngine.NotAvailable("ValidModes"); } }
        public virtual double ZoomFactor { get; set; }
        /// <summary>The stand-in image holds no stored overlays: nothing to apply or store.</summary>
        public virtual void Apply() { }
        public virtual void Store() { }
    }
}
