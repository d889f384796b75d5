/*
 * Provides geometry and type helpers for drawing an image and its measurements. CalculateShift
 * gives the destination offset at which a zoomed, panned source should be drawn. GetType maps a
 * measurement object to its MFUNC_TYPE_T shape code.
 */
using System;
using Valvobex.Cronos.Common;
using Valvobex.IRSdk;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class ToImage
    {
        public ToImage()
        {
        }

        /// <summary>
        /// Works out the left and top edges of the source region that stays visible after zooming
        /// about the centre, moves them by the pan, converts them to destination pixels and negates
        /// the result. Example: source 640×480, dstWidth 1280, zoom 2, no pan gives scale 4, xShift
        /// -((320-160)·4) = -640 and yShift -((240-120)·4) = -480.
        /// </summary>
        public unsafe static void CalculateShift(int srcWidth, int srcHeight, int dstWidth, float zoomFactor, int panX, int panY, double* xShift, double* yShift)
        {
            double scale;
            double width;
            double height;
            // The width ratio is divided in float precision before being widened, and the same
            // horizontal scale is used for both axes. A zoom of 1 reduces each shift to
            // -pan·scale, and a zoom of 0 yields infinite or NaN shifts.
            scale = (double)(float)((float)dstWidth / (float)srcWidth) * (double)zoomFactor;
            width = (double)srcWidth;
            *xShift = -((width * 0.5 - width / (double)zoomFactor * 0.5 + (double)panX) * scale);
            height = (double)srcHeight;
            *yShift = -((height * 0.5 - height / (double)zoomFactor * 0.5 + (double)panY) * scale);
        }

        /// <summary>
        /// The interface checks run in a fixed order and the first match wins, so an object that
        /// implements more than one of these interfaces is classified by the earliest one tested.
        /// </summary>
        private static MFUNC_TYPE_T GetType(IMeasurement measurement)
        {
            MFUNC_TYPE_T result;
            if (measurement is ISpot)
            {
                result = MFUNC_TYPE_T.MFUNC_TYPE_SPOT;
            }
            else
            {
                if (measurement is IArea)
                {
                    result = MFUNC_TYPE_T.MFUNC_TYPE_RECT;
                }
                else
                {
                    if (measurement is IEllipse)
                    {
                        result = MFUNC_TYPE_T.MFUNC_TYPE_ELLIPSE;
                    }
                    else
                    {
                        if (measurement is IPolygon)
                        {
                            result = MFUNC_TYPE_T.MFUNC_TYPE_POLYGON;
                        }
                        else
                        {
                            if (measurement is ILine)
                            {
                                // A line with two or fewer points is a simple line; three or more
                                // points make it a polyline.
                                result = (((measurement as ILine).Points.Count <= 2) ? MFUNC_TYPE_T.MFUNC_TYPE_LINE : MFUNC_TYPE_T.MFUNC_TYPE_POLYLINE);
                            }
                            else
                            {
                                // Any other measurement gets the enum's zero value.
                                result = default(MFUNC_TYPE_T);
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
