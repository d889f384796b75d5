using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class PPM_Format
    {
        public virtual void CancelSavingOperation() { throw ImagingEngine.NotAvailable("CancelSavingOperation"); }
        public virtual void Extract(Marks[] @markers, int @skipCount, PresetSettings @preset, Stream @destination, System.Action<Progress> @progress) { throw ImagingEngine.NotAvailable("Extract"); }
        public virtual void Extract(Marks[] @markers, int @skipCount, PresetSettings @preset, Stream @destination, System.Action<Progress> @progress, Rectangle @cropRect) { throw ImagingEngine.NotAvailable("Extract"); }
        /// <summary>
        /// Decodes the held stream on first read: a Netpbm header ("P6" colour or "P5" grey, width,
        /// height, maximum value up to 255), then the samples, made into 32-bit BGRA pixels.
        /// </summary>
        public virtual unsafe IFrame Frame
        {
            get
            {
                if (_needToLoadData && _stream != null)
                {
                    LockWrite();
                    try
                    {
                        long position = _stream.Position;
                        bool colour = ReadToken(_stream) == "P6";
                        int width = int.Parse(ReadToken(_stream));
                        int height = int.Parse(ReadToken(_stream));
                        int maxValue = int.Parse(ReadToken(_stream));
                        if (maxValue > 255)
                            throw new NotSupportedException("Only 8-bit PPM samples are read.");
                        int channels = colour ? 3 : 1;
                        byte[] samples = new byte[width * height * channels];
                        int read = 0, n;
                        while (read < samples.Length && (n = _stream.Read(samples, read, samples.Length - read)) > 0)
                            read += n;
                        _stream.Position = position;
                        byte[] pixels = new byte[width * height * 4];
                        for (int i = 0, s = 0; i < width * height; i++, s += channels)
                        {
                            pixels[i * 4] = (byte)(samples[s + channels - 1] * 255 / maxValue);
                            pixels[i * 4 + 1] = (byte)(samples[s + channels / 2] * 255 / maxValue);
                            pixels[i * 4 + 2] = (byte)(samples[s] * 255 / maxValue);
                            pixels[i * 4 + 3] = 255;
                        }
                        PPMFrame frame = _frame as PPMFrame;
                        fixed (byte* p = pixels)
                        {
                            if (frame == null)
                                _frame = new PPMFrame(width, height, p, _sync);
                            else
                                frame.Load(width, height, p);
                        }
                        _needToLoadData = false;
                    }
                    finally
                    {
                        UnlockWrite();
                    }
                }
                return _frame;
            }
        }

        /// <summary>Next header field, skipping white space and comments; eats one white space after it.</summary>
        private static string ReadToken(Stream stream)
        {
            System.Text.StringBuilder token = new System.Text.StringBuilder();
            int c;
            while ((c = stream.ReadByte()) >= 0)
            {
                if (c == '#' && token.Length == 0)
                {
                    while ((c = stream.ReadByte()) >= 0 && c != '\n') { }
                    continue;
                }
                if (char.IsWhiteSpace((char)c))
                {
                    if (token.Length > 0)
                        break;
                    continue;
                }
                token.Append((char)c);
            }
            return token.ToString();
        }
        public virtual LoadParameters LoadParameters { get; set; }
        public virtual void Save(Stream @stream) { throw ImagingEngine.NotAvailable("Save"); }
    }
}
