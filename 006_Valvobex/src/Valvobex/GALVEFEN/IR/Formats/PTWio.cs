namespace Valvobex.GALVEFEN.IR.Formats
{
    using System;

    public partial class PTWio : IDisposable
    {
        protected unsafe PTW* m_ptw = null;

        public unsafe PTWio()
        {
            // The unmanaged PTW is constructed in place. If Construct throws, the block is freed
            // in finally, and m_ptw is only assigned after success.
            PTW* ptw = (PTW*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(PTW));
            bool constructed = false;
            try
            {
                ptw->Construct();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)ptw);
            }
            m_ptw = ptw;
            _strCorrectionPath = "";
            m_bUserCorrectionPathChanged = false;
            _userCorrections = null;
            _userCalibration = null;
            _userConverter = null;
            m_byLastSelectedPresetUserCal = 255;
            m_bApplyCorrection = true;
            m_bApplyBP = true;
            m_Rotation = 0.0;
            m_header = new byte[3476];
            m_nSelectedChan = 1;
            m_nNumberOfChannels = 1;
            m_arrayFrameNumberLUT = null;
            m_selectedChannelLUT = null;
            _recomposer = new Valvobex.GALVEFEN.Formats.Utilities.IR.CRecomposer();
            m_bRawDataStream = false;
            m_dwOldImageCounter = 0;
            m_nHighImageCounter = 0;
            m_qwFirsFrameTime = 0;
            _correctionAndCalib = new Valvobex.GALVEFEN.Formats.GalvefenFile();
        }

        /// <summary>
        /// Initializes a file with this processor.
        /// </summary>
        public virtual void Initialize() { }

        /// <summary>
        /// Gets an IRRadiometric object with functions for doing radiometric calculations on images contained in this file.
        /// </summary>
        /// <returns> An IRRadiometric object </returns>
        unsafe public Valvobex.Utilities.IRRadiometric* GetRadiometric()
        {
            // Reinterprets the same address as IRRadiometric; no separate object is created.
            return (Valvobex.Utilities.IRRadiometric*)m_ptw;
        }

        /// <summary>
        /// Gets the underlying PTW from the I.R.PTW.
        /// </summary>
        /// <returns>The PTW interface for this file; NULL on failure.</returns>
        unsafe public PTW* GetPtw()
        {
            return m_ptw;
        }

        /// <summary>
        /// Moves to the first file in the current file set.
        /// </summary>
        public void MoveFirst()
        {
            MoveTo(0);
        }

        /// <summary>
        /// Moves to the next file in the current file set.
        /// </summary>
        public void MoveNext()
        {
            MoveTo(SelectedIndex() + 1);
        }

        /// <summary>
        /// Moves to the previous file in the current file set.
        /// </summary>
        public void MovePrevious()
        {
            // At or inside the first frame this stays on 0 rather than moving to -1.
            if (m_stream.Position <= m_imageSize + m_offsetToFirstFrame)
                MoveTo(0);
            else
                MoveTo(SelectedIndex() - 1);
        }

        /// <summary>
        /// Moves to the last file in the current file set.
        /// </summary>
        public void MoveLast()
        {
            MoveTo(Count() - 1);
        }

        /// <summary>
        /// Gets the index of the file set is the current file.
        /// </summary>
        /// <returns>The zero-based index of the current file.</returns>
        public int SelectedIndex()
        {
            int index = 0;
            // A zero image size would divide by zero; until the stream is past the end of the
            // first frame the index stays 0.
            if (m_imageSize != 0 && m_stream.Position > m_offsetToFirstFrame + m_imageSize)
            {
                // The stream sits just after the last read frame, e.g. offset 100, size 50,
                // position 250 gives (150 / 50) - 1 = 2.
                index = (int)((m_stream.Position - m_offsetToFirstFrame) / (long)(m_imageSize) - 1L);
                if (m_selectedChannelLUT != null)
                {
                    // With a channel filter the global frame index becomes its position in the
                    // channel list, or -1 if that frame is not in it.
                    index = m_selectedChannelLUT.FindIndex(
                            FindChannelIndex.Create(index)
                            );
                }
            }
            return index;
        }

        /// <summary>
        /// Gets the number of files in the loaded file set.
        /// </summary>
        /// <returns>The number of files in the file set.</returns>
        public int Count()
        {
            // When a channel is selected only its frames are counted; otherwise all images are
            // counted.
            var selectedChannelLUT = m_selectedChannelLUT;
            if (selectedChannelLUT != null)
            {
                return selectedChannelLUT.Count;
            }
            return m_images;
        }

        /// <summary>
        /// Gets the selected channel of the loaded file.
        /// </summary>
        /// <returns>The selected channel index.</returns>
        public int SelectedChannelIndex()
        {
            return m_nSelectedChan;
        }

        /// <summary>
        /// Gets the number of channels in the loaded file.
        /// </summary>
        /// <returns>Number of channels.</returns>
        public int ChannelCount()
        {
            return m_nNumberOfChannels;
        }

        /// <summary>
        /// Indicates whether the file set contains a valid user calibration table.
        /// </summary>
        /// <returns> True if the file contains a valid user calibration; False, otherwise.</returns>
        virtual public System.Boolean HasUserNUC
        {
            // True only when at least one user correction file is loaded.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return !(_userCorrections == null || _userCorrections.Length == 0); }
        }

        /// <summary>
        /// Indicates whether the file set contains a user nuc
        /// </summary>
        virtual public System.Boolean HasUserBP
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return !(_userCorrections == null || _userCorrections.Length == 0); }
        }

        /// <summary>
        /// Indicates whether user calibration is engaged
        /// </summary>
        virtual public System.Boolean ApllyUserNUC
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return m_bApplyCorrection; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { m_bApplyCorrection = value; }
        }

        virtual public System.Boolean ApplyUserBP
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return m_bApplyBP; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { m_bApplyBP = value; }
        }

        unsafe public void SetRotate(System.Double deg)
        {
            // A managed copy is kept so GetRotation does not need the native object.
            m_Rotation = deg;
            m_ptw->SetRotate(deg);
        }

        public System.Double GetRotation()
        {
            return m_Rotation;
        }

        protected void AllocateMemory(System.Int32 size)
        {
            // The buffer is replaced only when the size changes; a reused buffer keeps its old
            // contents.
            if (m_image == null || size != m_image.Length)
                m_image = new System.Byte[size];
        }

        protected void MoveToGlobalSequence(System.Int32 index)
        {
            var forceReset = false;
            // Going backwards to a frame other than 0, or reaching the last frame, makes the next
            // read reset its state.
            if (index < SelectedIndex() && index > 0 || index >= Count() - 1)
            {
                forceReset = true;
            }
            // The cast to Int64 comes before the multiply, so large files do not overflow Int32,
            // e.g. 10000 frames of 655360 bytes.
            m_stream.Position = (System.Int64)m_imageSize * index + m_offsetToFirstFrame;
            ReadFrame(forceReset);
        }

        virtual protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
        {
            if (disposing)
            {
                // The native object is only torn down on an explicit Dispose.
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }

        protected System.IO.Stream m_stream;
        protected byte[] m_header;
        protected System.Byte[] m_image;
        protected System.Int32 m_offsetToFirstFrame;
        protected System.Int32 m_imageSize;
        protected System.Int32 m_images;
        protected System.Int32 m_nSelectedChan;
        protected System.Int32 m_nNumberOfChannels;
        protected System.Collections.Generic.List<int>[] m_arrayFrameNumberLUT;
        protected System.Collections.Generic.List<int> m_selectedChannelLUT;
        protected System.Boolean m_bRawDataStream;
        protected System.UInt32 m_dwOldImageCounter;
        protected System.UInt64 m_nHighImageCounter;
        protected System.UInt64 m_qwFirsFrameTime;
        protected System.DateTime m_HSDRStartRecordTime;
        protected Valvobex.GALVEFEN.Formats.Utilities.IR.CRecomposer _recomposer;
        protected Valvobex.GALVEFEN.Formats.GalvefenFile _correctionAndCalib;
        protected System.String _strCorrectionPath;
        protected System.Boolean m_bUserCorrectionPathChanged;
        protected Valvobex.GALVEFEN.Formats.Utilities.IR.Radiometry.UserCal.NormFile[] _userCorrections;
        protected Valvobex.GALVEFEN.Formats.Utilities.IR.Radiometry.UserCal.CalFile _userCalibration;
        protected Valvobex.GALVEFEN.Formats.Utilities.IR.Radiometry.UserCal.UserConverter _userConverter;
        protected System.Byte m_byLastSelectedPresetUserCal;
        protected System.Boolean m_bApplyBP;
        protected System.Boolean m_bApplyCorrection;
        protected System.Boolean m_bUseIrigB;
        protected System.Double m_Rotation;
    }
}
