/*
 * DeltaT's rotate-flip setting and its Update both throw the exception ImagingEngine.NotAvailable
 * returns, which carries the member's name.
 */
using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class DeltaT
    {
        public virtual void SetRotateFlip(Rectangle @imageRectBeforeRotation, global::Valvobex.Cronos.IR.RotateFlipType? @rotationType, global::Valvobex.Cronos.IR.MirrorMode @flipType) { throw ImagingEngine.NotAvailable("SetRotateFlip"); }
        public virtual void Update() { throw ImagingEngine.NotAvailable("Update"); }
    }
}
