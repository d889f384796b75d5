using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class Fusion
    {
        private float m_Alpha;
        public virtual float Alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        private double m_Blending;
        public virtual double Blending { get { return m_Blending; } set { m_Blending = value; } }
        private ColorMode m_ColorMode;
        public virtual ColorMode ColorMode { get { return m_ColorMode; } set { m_ColorMode = value; } }
        private short m_ContourHeight;
        public virtual short ContourHeight { get { return m_ContourHeight; } set { m_ContourHeight = value; } }
        private short m_ContourWidth;
        public virtual short ContourWidth { get { return m_ContourWidth; } set { m_ContourWidth = value; } }
        public virtual global::System.Xml.Linq.XElement GetFusion() { throw ImagingEngine.NotAvailable("GetFusion"); }
        /// <summary>The stand-in image holds no visual image to fuse with.</summary>
        public virtual bool IsValid { get { return false; } }
        private FusionLevelSpanMode m_LevelSpanMode;
        public virtual FusionLevelSpanMode LevelSpanMode { get { return m_LevelSpanMode; } set { m_LevelSpanMode = value; } }
        private FusionMode m_Mode;
        public virtual FusionMode Mode { get { return m_Mode; } set { m_Mode = value; } }
        public virtual FusionMode OriginalMode { get { throw ImagingEngine.NotAvailable("OriginalMode"); } }
        private short m_PanX;
        public virtual short PanX { get { return m_PanX; } set { m_PanX = value; } }
        private short m_PanY;
        public virtual short PanY { get { return m_PanY; } set { m_PanY = value; } }
        private global::System.Collections.Generic.List<Point> m_ReferencePointsDC;
        public virtual global::System.Collections.Generic.List<Point> ReferencePointsDC { get { return m_ReferencePointsDC; } set { m_ReferencePointsDC = value; } }
        private global::System.Collections.Generic.List<Point> m_ReferencePointsIR;
        public virtual global::System.Collections.Generic.List<Point> ReferencePointsIR { get { return m_ReferencePointsIR; } set { m_ReferencePointsIR = value; } }
        private Rectangle m_RegionOfInterest;
        public virtual Rectangle RegionOfInterest { get { return m_RegionOfInterest; } set { m_RegionOfInterest = value; } }
        private double m_Rotation;
        public virtual double Rotation { get { return m_Rotation; } set { m_Rotation = value; } }
        public virtual void SetFusion(global::System.Xml.Linq.XElement @xmlFusion) { throw ImagingEngine.NotAvailable("SetFusion"); }
        public virtual void SetThreshold(FusionLevelSpanMode @mode, double @min, double @max) { throw ImagingEngine.NotAvailable("SetThreshold"); }
        public virtual double ThresholdMax { get { throw ImagingEngine.NotAvailable("ThresholdMax"); } }
        public virtual double ThresholdMin { get { throw ImagingEngine.NotAvailable("ThresholdMin"); } }
        private bool m_UseBlending;
        public virtual bool UseBlending { get { return m_UseBlending; } set { m_UseBlending = value; } }
        public virtual global::System.Collections.Generic.List<FusionMode> ValidModes { get { throw ImagingEngine.NotAvailable("ValidModes"); } }
        private double m_ZoomFactor;
        public virtual double ZoomFactor { get { return m_ZoomFactor; } set { m_ZoomFactor = value; } }
        /// <summary>The stand-in image holds no stored overlays: nothing to apply or store.</summary>
        public virtual void Apply() { }
        public virtual void Store() { }
    }
}
