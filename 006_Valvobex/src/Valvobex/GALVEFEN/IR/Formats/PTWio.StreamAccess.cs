namespace Valvobex.GALVEFEN.IR.Formats
{
    using System;
    using System.Drawing;
    using System.IO;

    public partial class PTWio
    {
        /// <summary>
        /// Connects the reader to a stream: reads the sequence header through the PTW reader, which
        /// gives the offset of the first frame, the frame size, the frame count and the channels.
        /// </summary>
        public unsafe void SetStream(Stream stream)
        {
            m_stream = stream;
            if (stream.Read(m_header, 0, m_header.Length) != m_header.Length)
                throw new InvalidDataException("The stream is shorter than a PTW header.");
            m_ptw->ReadHeader(m_header, out m_offsetToFirstFrame, out m_imageSize, out m_images, out m_nNumberOfChannels);
            AllocateMemory(m_imageSize);
            m_stream.Position = m_offsetToFirstFrame;
        }

        /// <summary>Reads the frame at the stream position and hands it to the PTW reader.</summary>
        public unsafe void ReadFrame(bool forceReset)
        {
            AllocateMemory(m_imageSize);
            if (m_stream.Read(m_image, 0, m_imageSize) != m_imageSize)
                throw new EndOfStreamException();
            m_ptw->DecodeFrame(m_image);
        }

        /// <summary>Moves to a frame of the selected channel (its index in the channel's table).</summary>
        public void MoveTo(int index)
        {
            if (index < 0)
                index = 0;
            if (index > Count() - 1)
                index = Count() - 1;
            if (m_selectedChannelLUT != null)
                index = m_selectedChannelLUT[index];
            MoveToGlobalSequence(index);
        }

        /// <summary>The stream is left at the frame it was set to when connected.</summary>
        public void MoveToSavedFrame()
        {
            MoveToGlobalSequence(0);
        }

        /// <summary>Writes the whole sequence: the header and every frame.</summary>
        public void Save(Stream destination)
        {
            long position = m_stream.Position;
            m_stream.Position = 0;
            m_stream.CopyTo(destination);
            m_stream.Position = position;
        }

        /// <summary>Writes the current frame as a one-frame sequence.</summary>
        public void SaveCurrentFrame(Stream destination)
        {
            UpdateChangeInSequenceHeader(destination, 1, null);
            SaveCurrentFrameIntoStream(destination, null);
        }

        /// <summary>Appends the current frame to a sequence written by UpdateChangeInSequenceHeader.</summary>
        public unsafe bool SaveCurrentFrameIntoStream(Stream destination, ValueType crop)
        {
            if (m_image == null)
                return false;
            var cropRect = (Rectangle?)crop;
            byte[] image = cropRect.HasValue ? m_ptw->CropFrame(m_image, cropRect.Value) : m_image;
            destination.Write(image, 0, image.Length);
            return true;
        }

        /// <summary>Writes the sequence header for frameCount frames (and crop) to the destination.</summary>
        public unsafe void UpdateChangeInSequenceHeader(Stream destination, uint frameCount, ValueType crop)
        {
            m_ptw->WriteHeader(m_header, destination, (int)frameCount, (Rectangle?)crop);
        }

        /// <summary>Selects the channel (1-based) whose frames the navigation walks.</summary>
        public void SelectChannel(int channel)
        {
            if (channel < 1 || channel > m_nNumberOfChannels)
                return;
            m_nSelectedChan = channel;
            m_selectedChannelLUT = m_arrayFrameNumberLUT?[channel - 1];
        }

        /// <summary>Releases the PTW reader.</summary>
        protected unsafe void Destroy()
        {
            if (m_ptw != null)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)m_ptw);
                m_ptw = null;
            }
        }
    }
}
