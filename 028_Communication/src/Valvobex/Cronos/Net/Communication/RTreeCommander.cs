/*
 * Holds per-range temperature data and adds lens tracking to the communication class.
 * IsTheSameLens compares the lens serial number from GetLensSerialNumber with the stored one and
 * clears the cached temperature ranges when the two differ.
 */
using System;

using Valvobex.Cronos.Diagnostics.Log;


namespace Valvobex.Cronos.Net.Communication
{
    public class TemperatureRange
    {
        public double min = 0;
        public double max = 0;
        public int index = 0;
        public string DetectorRange;
        public string filter;
        public string lens;
        public string apperture;
        public string FNumber;
        public string Distance;
    }

    public partial class RTreeCommander : RTreeCommunication
    {
        private TemperatureRange[] m_TempRanges = null;
        private string m_SerialNumberOfLens;
        private bool m_UseGCAMtempRanges;
        private int m_MTCurrentOpTempRange;

        public RTreeCommander() : base()
        {
            try
            {
                m_TempRanges = null;
                m_UseGCAMtempRanges = false;
                m_MTCurrentOpTempRange = -1;
            }
            catch (Exception)
            {
                base.Dispose(true);
                throw;
            }
        }

        #region ExtendedRTreeImplementation
        public virtual bool IsTheSameLens()
        {
            String strNewSerialNumber = null;
            bool bLensChanged = false;
            strNewSerialNumber = GetLensSerialNumber();
            // Returns true only when the serials match. On any difference, the cached ranges are
            // dropped, the current range index goes back to -1 and false is returned;
            // m_SerialNumberOfLens itself is not updated here.
            if (string.Compare(strNewSerialNumber, m_SerialNumberOfLens) != 0)
            {
                m_TempRanges = null;
                m_MTCurrentOpTempRange = -1;
                bLensChanged = false;
            }
            else
            {
                bLensChanged = true;
            }
            return bLensChanged;
        }

        public virtual void UseGCAMtempRanges()
        {
            // Only sets the flag; no member here clears it again.
            m_UseGCAMtempRanges = true;
        }
        #endregion ExtendedRTreeImplementation
    }
}
