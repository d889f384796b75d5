/*
 * Exposes the sound annotation as an unmanaged pointer with a separate length and format, and text
 * annotations as key-value pairs.
 */
using System;
using System.Collections.Generic;
using Valvobex.Cronos.IR;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IAnnotations
    {
        IntPtr SoundAnnotationData { get; set; }
        SoundFormat SoundAnnotationFormat { get; }
        int SoundAnnotationDataLength { get; }
        Dictionary<string, string> TextAnnotations { get; }
    }
}
