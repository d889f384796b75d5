/*
 * Static helpers that share no state. They sort a palette colour into a contrast colour, look up
 * isotherms, measurement shapes and delta measurements by numeric identifier, and copy hot-spot,
 * cold-spot and average flags between objects. Each lookup walks its collection from index 0 and
 * returns the first entry whose identifier matches, or null when none does.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using Valvobex.Cronos.Measurements;
    using Valvobex.IRSdk;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    public partial class FromImage
    {
        public FromImage() { }

        /// <summary>
        /// Classifies a palette colour by which RGB channels are non-zero, ignoring their
        /// magnitude. For example (200,0,0) gives Red and (10,10,0) gives Yellow. Black, white,
        /// greys give Gray; any other mix of all three channels gives Red, the default.
        /// </summary>
        private static ContrastColor GetContrastColorFromPalette(System.Drawing.Color color)
        {
            ContrastColor red = ContrastColor.Red;
          
            if ((color.R != 0) && (color.G == 0) && (color.B == 0))
            {
                red = ContrastColor.Red;
            }
            else if ((color.R == 0) && (color.G != 0) && (color.B == 0))
            {
                red = ContrastColor.Green;
            }
            else if ((color.R == 0) && (color.G == 0) && (color.B != 0))
            {
                red = ContrastColor.Blue;
            }
            else if ((color.R != 0) && (color.G != 0) && (color.B == 0))
            {
                red = ContrastColor.Yellow;
            }
            else if ((color.R == 0) && (color.G != 0) && (color.B != 0))
            {
                red = ContrastColor.Cyan;
            }
            else if ((color.R != 0) && (color.G == 0) && (color.B != 0))
            {
                red = ContrastColor.Magenta;
            }
            else if (color.R == color.G)
            {
                red = ((color.G == color.B) ? ContrastColor.Gray : red);
            }

            return red;
        }

        /// <summary>
        /// Returns null when isotherms is null or no entry matches; when isotherms is given,
        /// IsothermCollection must be non-null. With identifiers 1, 4, 4 and id 4, the entry at
        /// index 1 is returned.
        /// </summary>
        private static IIsotherm GetIsothermById(int id, IIsotherms isotherms)
        {
            IIsotherm isotherm = null;

            if (isotherms != null)
            {
                int i = 0;                
                while (i < isotherms.IsothermCollection.Count)
                {
                    if (isotherms.IsothermCollection[i].Identifier == id)
                    {
                        isotherm = isotherms.IsothermCollection[i];
                        break;
                    }
                    i++;
                }                
            }           

            return isotherm;
        }

        /// <summary>
        /// Picks the collection by measurement type and scans it in order, so the first match wins.
        /// Types not listed in the switch fall through to null. For the searched types,
        /// measurements must be non-null.
        /// </summary>
        private static IMeasurement GetMeasurementById(MFUNC_TYPE_T type, int id, IMeasurements measurements)
        {
            IMeasurement measurement = null;

            switch (type)
            {
                case MFUNC_TYPE_T.MFUNC_SPOT:
                    {
                        int i = 0;
                        while (i < measurements.Spots.Count)
                        {
                            // Entries must be of the concrete Measurement class: the as-cast
                            // yields null for any other class, and reading Identifier on that null
                            // would throw.
                            if ((measurements.Spots[i] as Valvobex.Cronos.Measurements.Measurement).Identifier == id)
                            {
                                measurement = measurements.Spots[i];
                                break;
                            }
                            i++;
                        }                        
                    }
                    break;

                case MFUNC_TYPE_T.MFUNC_AREA:
                    {
                        int i = 0;
                        while (i < measurements.Areas.Count)
                        {
                            if ((measurements.Areas[i] as Valvobex.Cronos.Measurements.Measurement).Identifier == id)
                            {
                                measurement = measurements.Areas[i];
                                break;
                            }
                            i++;
                        }
                    }
                    break;

                case MFUNC_TYPE_T.MFUNC_ELLIPSE:
                    {
                        int i = 0;
                        while (i < measurements.Ellipses.Count)
                        {
                            if ((measurements.Ellipses[i] as Valvobex.Cronos.Measurements.Measurement).Identifier == id)
                            {
                                measurement = measurements.Ellipses[i];
                                break;
                            }
                            i++;
                        }                        
                    }
                    break;

                // A scan-area id is searched in the Lines collection, so it can only match entries
                // stored there.
                case MFUNC_TYPE_T.MFUNC_LINE:
                case MFUNC_TYPE_T.MFUNC_SCANAREA:
                    {
                        int i = 0;
                        while (i < measurements.Lines.Count)
                        {
                            if ((measurements.Lines[i] as Valvobex.Cronos.Measurements.Measurement).Identifier == id)
                            {
                                measurement = measurements.Lines[i];
                                break;
                            }
                            i++;
                        }                        
                    }
                    break;

                // These types have no per-shape list searched here, so the result stays null and
                // measurements is not touched.
                case MFUNC_TYPE_T.MFUNC_PALETTE:
                case MFUNC_TYPE_T.MFUNC_ISOTHERM:
                case MFUNC_TYPE_T.MFUNC_DELTAT:
                case MFUNC_TYPE_T.MFUNC_HISTOGRAM:
                case MFUNC_TYPE_T.MFUNC_SCANSPOT:
                    break;

                case MFUNC_TYPE_T.MFUNC_POLYGON:
                    {
                        int i = 0;
                        while (i < measurements.Polygons.Count)
                        {
                            if ((measurements.Polygons[i] as Valvobex.Cronos.Measurements.Measurement).Identifier == id)
                            {
                                measurement = measurements.Polygons[i];
                                break;
                            }
                            i++;
                        }                        
                    }
                    break;
            }
            return measurement;
        }

        /// <summary>
        /// The same first-match scan over deltas.Deltas. deltas must be non-null and each entry
        /// must be a DeltaT for the as-cast to succeed. Returns null when no identifier matches.
        /// </summary>
        private static IMeasurement GetDeltaById(int id, IDeltas deltas)
        {
            IMeasurement deltat = null;

            int i = 0;
            while (i < deltas.Deltas.Count)
            {
                if ((deltas.Deltas[i] as DeltaT).Identifier == id)
                {
                    deltat = deltas.Deltas[i];
                    break;
                }
                i++;
            }            

            return deltat;
        }

        /// <summary>
        /// Copies only the five average, cold-spot and hot-spot flags, and does nothing when either
        /// side is null. All other properties of dest are left as they were.
        /// </summary>
        private static void CopyMinMaxAverageProperties(IMinMaxAvgProperties src, IMinMaxAvgProperties dest)
        {
            if ((src != null) && (dest != null))
            {
                dest.IsAverageEnabled = src.IsAverageEnabled;
                dest.IsColdSpotEnabled = src.IsColdSpotEnabled;
                dest.IsColdSpotMarkerVisible = src.IsColdSpotMarkerVisible;
                dest.IsHotSpotEnabled = src.IsHotSpotEnabled;
                dest.IsHotSpotMarkerVisible = src.IsHotSpotMarkerVisible;
            }
        }
    }
}
