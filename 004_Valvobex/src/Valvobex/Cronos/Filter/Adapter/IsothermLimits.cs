/*
 * Maps a signal to a palette index for an isotherm. The caller sets start and stop indices,
 * minimum signal and signal width, and then calls PrepCalcPalIdx, which turns them into a
 * multiplier and an offset. CalcPalIdx then applies that linear map to each signal and clamps the
 * result to start..stop. Only PrepCalcPalIdx sets the multiplier and offset, so it must run again
 * after any property changes.
 */
namespace Valvobex.Cronos.Filter.Adapter
{
    using System;
    using Valvobex.Cronos.IR.Formats;


    public class IsothermLimits
    {
        private uint _startPalIdx = 0;
        private uint _stopPalIdx = 0;
        private uint _uSigWidth = 0;
        private double _dblMult = 0.0;
        private double _dblAdd = 0.0;
        private ushort _uMinSig = 0;
        private Valvobex.Cronos.IR.Formats.IsothermType  _type;

        public IsothermLimits()
        {
            // Fields already default-initialized
        }

        public uint StartPaletteIndex
        {
            get { return _startPalIdx; }
            set { _startPalIdx = value; }
        }
        public uint StopPaletteIndex
        {
            get { return _stopPalIdx; }
            set { _stopPalIdx = value; }
        }
        public uint SignalWidth
        {
            get { return _uSigWidth; }
            set { _uSigWidth = value; }
        }
        public ushort MinSignal
        {
            get { return _uMinSig; }
            set { _uMinSig = value; }
        }
        public Valvobex.Cronos.IR.Formats.IsothermType Type
        {
            get { return _type;}
            set { _type = value;}
        }
        public void PrepCalcPalIdx(Valvobex.Cronos.IR.Formats.IsothermType type)
        {
            // Widths 0 and 1 give no slope: the index is constant, stop for BLUE_COLD and start
            // for every other type.
            if (_uSigWidth > 1)
            {
                uint _startLocal = _startPalIdx;
                // Signals minSig..minSig+width-1 map linearly onto start..stop. With start 10,
                // stop 30, width 21 and minSig 100, mult is 20/20 = 1 and add is 10 - 100 = -90,
                // so signal 100 gives 10 and 120 gives 30.
                double colorRange = (double)(_stopPalIdx - _startLocal) / (_uSigWidth - 1);
                _dblMult = colorRange;
                _dblAdd = (double)_startLocal - (double)_uMinSig * colorRange;
            }
            else if (type == IsothermType.BLUE_COLD) 
            {
                _dblMult = 0.0;         // Only used for width > 1
                _dblAdd = _stopPalIdx;  // When mult is 0 this is needed
            }
            else
            {
                _dblMult = 0.0;         // Only used for width > 1
                _dblAdd = _startPalIdx; // When mult is 0 this is needed
            }

            _type = type;
        }

        public int CalcPalIdx(int nSignal)
        {
            // The result is truncated toward zero and clamped to start..stop: with the map above,
            // signal 90 gives 0, raised to 10, and 200 gives 110, lowered to 30.
            uint startLocal = _startPalIdx;
            uint stopLocal = _stopPalIdx;

            if (startLocal != stopLocal) // If start == stop, return start
            {
                // Standard mult+add
                int nPalIdx = (int)(_dblMult * nSignal + _dblAdd);

                // Clip
                if (nPalIdx < (int)startLocal)
                    nPalIdx = (int)startLocal;
                else if (nPalIdx > (int)stopLocal)
                    nPalIdx = (int)stopLocal;

                return nPalIdx;
            }
            return (int)startLocal;
        }
    }
}
