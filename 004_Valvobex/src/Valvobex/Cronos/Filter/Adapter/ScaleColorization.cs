/*
 * Holds color-scale settings (palette table, isotherm limits, color distribution) and caches a
 * 17-entry integer ramp for a color bar. The ramp is rebuilt only when a requested limit moves by
 * more than 0.01.
 */
using System;
using System.Collections.Generic;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.IR;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class ScaleColorization : IDisposable
    {
        #region members
        
        /// <summary>
        /// Limits the ramp was last built for; high below low marks it as not built.
        /// </summary>
        double m_dblFakeHighValLim;
        double m_dblFakeLowValLim;
        int[] m_ColBarFakeImg;
        PaletteLUT _lut;
        List<IsothermLimits> _isothermLimits;
        ColorDistribution _ColorDistrib;

        #endregion
        #region construction

        /// <summary>
        /// Starts in the not-built state (high -1, low 0) with a zeroed 17-entry ramp and linear
        /// distribution.
        /// </summary>
        public ScaleColorization()
        {
            m_dblFakeHighValLim = -1.0;
            m_dblFakeLowValLim = 0.0;
            _lut = null;
            _isothermLimits = null;
            int[] a = new int[16 + 1];
            m_ColBarFakeImg = a;
            a.Initialize();
            _ColorDistrib = ColorDistribution.LINEAR;
        }

        void _clear()
        {
            if (m_ColBarFakeImg != null)
            {
                m_ColBarFakeImg = null;
            }
        }
        #endregion

        #region public methods
      
        public void SetColorDistibution(ColorDistribution colorDistrib)
        {
            _ColorDistrib = colorDistrib;
        }

        public void SetPaletteLUT(PaletteLUT lut)
        {
            _lut = lut;
        }

        public void SetIsothermLimits(List<IsothermLimits> limits)
        {
            _isothermLimits = limits;
        }
        #endregion
        
        #region other

        /// <summary>
        /// Sets high one below low, which forces the next MakeFakedColBarImg call to rebuild for
        /// any range whose upper limit is not below its lower one.
        /// </summary>
        void InvalidateFakeImg()
        {
            m_dblFakeHighValLim = m_dblFakeLowValLim - 1.0;
        }

        /// <summary>
        /// The step is one sixteenth of the range, giving 17 values from valLower to valUpper
        /// truncated to int; e.g. 20..36 gives step 1 and the values 20, 21, ..., 36.
        /// </summary>
        void MakeFakedColBarImg(IRadiometric radiometric, double valLower, double valUpper)
        {
            if ((Math.Abs(valUpper - m_dblFakeHighValLim) > 0.01) || (Math.Abs(valLower - m_dblFakeLowValLim) > 0.01))
            {
                m_dblFakeHighValLim = valUpper;
                m_dblFakeLowValLim = valLower;
                int i;
                double fakeImgStep = (valUpper - valLower) * 0.0625;
                i = 0;
                do
                {
                    m_ColBarFakeImg[i] = (int)(m_dblFakeLowValLim + i * fakeImgStep);
                    ++i;
                } while (i <= 16);
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Only a call with disposing true drops the ramp.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                if (m_ColBarFakeImg != null)
                {
                    m_ColBarFakeImg = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
