using System;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class PaletteLUT
    {
        public void ClearPalIdxTab()
        {
            if (m_PalIdxTab != null)
                Array.Clear(m_PalIdxTab, 0, m_PalIdxTab.Length);
        }

        public void ClearPalSelTab()
        {
            if (m_PalSelTab != null)
                Array.Clear(m_PalSelTab, 0, m_PalSelTab.Length);
        }

        /// <summary>
        /// Fills the colour table, one ARGB colour per signal, from a palette laid out as
        /// PaletteHandler builds it (slots 3 and 4: underflow and overflow colours). Signals
        /// outside the radiometric underflow..overflow range get slot 3 or 4, signals below or
        /// above the scale get the underflow or overflow index, the rest the palette index that
        /// paletteIndex gives (clipped to the palette).
        /// </summary>
        internal unsafe bool FillColors(int[] palette, uint scaleMin, uint scaleMax, uint underflow, uint overflow, Func<int, int> paletteIndex)
        {
            if (m_pRBFColor == null || palette.Length <= 4)
                return false;
            bool sensorLimits = overflow > underflow;
            for (int s = 0; s < m_nAllocatedColors; s++)
            {
                int idx;
                if (sensorLimits && s < underflow)
                    idx = 3;
                else if (sensorLimits && s > overflow)
                    idx = 4;
                else if (s < scaleMin)
                    idx = (int)m_nPalIdxCUFl;
                else if (s > scaleMax)
                    idx = (int)m_nPalIdxCOFl;
                else
                    idx = Math.Max(0, Math.Min(palette.Length - 1, paletteIndex(s)));
                m_pRBFColor[s] = palette[idx];
            }
            return true;
        }
    }
}
