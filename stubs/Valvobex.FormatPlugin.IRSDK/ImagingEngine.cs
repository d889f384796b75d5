// Stands in for the native imaging engine's answers: what only the engine computes (signal to
// temperature through the opaque calibration block, object-parameter corrections, the engine's
// histogram, overlays, sketches, super-resolution) is refused with this exception.
using System;

internal static class ImagingEngine
{
    public static NotSupportedException NotAvailable(string member)
    {
        return new NotSupportedException(member + " needs the imaging engine, which is not available.");
    }
}
