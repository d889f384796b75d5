using System;
using System.Drawing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class ScaleColorization
    {
        /// <summary>
        /// Draws the scale bar into a 32-bit buffer of the given size, row 0 being the scale
        /// minimum and the last row its maximum: each row has the LUT colour of its signal. Rows
        /// are linear in the output unit for TemperatureLinear, else linear in signal (read off
        /// the 17-sample strip from scaleMin to scaleMax).
        /// </summary>
        public unsafe void Update(IRadiometric radiometric, uint scaleMin, uint scaleMax, IntPtr dst, Size size, bool unused)
        {
            if (_lut == null || _lut.GetRBFColorLut() == null || size.Height <= 0 || scaleMax < scaleMin)
                return;
            int* colors = _lut.GetRBFColorLut();
            int last = _lut.GetRBFSize() - 1;
            bool temperature = _ColorDistrib == ColorDistribution.TemperatureLinear && radiometric != null;
            double low = 0, high = 0;
            if (temperature)
            {
                low = radiometric.ExtrapOutputFromSignal((int)scaleMin);
                high = radiometric.ExtrapOutputFromSignal((int)scaleMax);
            }
            else
            {
                MakeFakedColBarImg(radiometric, scaleMin, scaleMax);
            }
            for (int y = 0; y < size.Height; y++)
            {
                double pos = size.Height > 1 ? (double)y / (size.Height - 1) : 0;
                int signal;
                if (temperature)
                {
                    signal = radiometric.ExtrapSignalFromOutput(low + pos * (high - low));
                }
                else
                {
                    double p = pos * 16;
                    int k = Math.Min((int)p, 15);
                    signal = (int)(m_ColBarFakeImg[k] + (p - k) * (m_ColBarFakeImg[k + 1] - m_ColBarFakeImg[k]) + 0.5);
                }
                int color = colors[Math.Max(0, Math.Min(last, signal))];
                int* row = (int*)((byte*)dst.ToPointer() + y * size.Width * 4);
                for (int x = 0; x < size.Width; x++)
                    row[x] = color;
            }
        }
    }
}
