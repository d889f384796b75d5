/*
 * Wraps a thermal image format object from the imaging SDK together with the stream it was read
 * from, and exposes typed views of that format and its current frame. Each Open variant and Create
 * first calls Clear, so only one format and one stream are held at a time. The wrapper owns the
 * stream it holds and closes it on Clear, Close or Dispose, or when Save(string, Bitmap) swaps in
 * a new file. Opening from a stream identifies the file type, creates a matching format from a
 * factory, then opens the format on that stream. The unit helpers convert distances by fixed
 * factors and convert temperatures using the open frame's output unit.
 */
using System.IO;
using System.Drawing;

using Valvobex.Cronos.Filter;
using Valvobex.Cronos.ImageProcessing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;

namespace Valvobex.Atlas.Image
{
    internal class IrsdkWrapper : IDisposable
    {
        private IFormat _iformat;
        private IRSDKFactory _irsdkFactory;
        /// <summary>
        /// Stream the current format was read from, or the file last written by Save(string,
        /// Bitmap); Save(Bitmap) rewrites this stream in place.
        /// </summary>
        private Stream _stream;
        /// <summary>
        /// Used only when the detected type is Ats; every other type goes through the SDK factory.
        /// </summary>
        private readonly AtsSdkFactory _atsFactory;

        internal IrsdkWrapper()
        {
            _irsdkFactory = new IRSDKFactory(true);
            _atsFactory = new AtsSdkFactory();
        }

        /// <summary>
        /// Disposes the format before closing the stream it reads from, and nulls both, so a second
        /// call does nothing.
        /// </summary>
        internal void Clear()
        {
            if (_iformat != null)
            {
                _iformat.Dispose();
                _iformat = null;
            }
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }

        /// <summary>
        /// Each typed view is a plain cast of the current format, so it is null when nothing is
        /// open or when the format does not implement that interface.
        /// </summary>
        internal IFormat8 Format8 => _iformat as IFormat8;
        internal IFormat3 Format3 => _iformat as IFormat3;
        internal IFormat4 Format4 => _iformat as IFormat4;
        internal IFormat5 Format5 => _iformat as IFormat5;
        internal IFormat7 Format7 => _iformat as IFormat7;

        internal IFormat Format => _iformat;

        internal IFrame Frame
        {
            get
            {
                if (_iformat != null)
                {
                    return _iformat.Frame;
                }
                return null;
            }
        }

        /// <summary>
        /// Like the format views, these are null when no frame is open or when the frame lacks the
        /// interface; KelvinToCurrentOutput and ConvertToKelvin read RadioMetric.
        /// </summary>
        internal IRadiometricData RadioMetricData => Frame == null ? null : Frame as IRadiometricData;

        internal IRadiometric RadioMetric => Frame == null ? null : Frame as IRadiometric;
        internal IRadiometric3 RadioMetric3 => Frame == null ? null : Frame as IRadiometric3;
        internal IExif ExifData => Format == null ? null : Format as IExif;
        internal IJpgSettings JpgSettings => Format == null ? null : Format as IJpgSettings;

        /// <summary>
        /// A value in metres times oneMeterInFt gives feet, and a value in square metres times
        /// squarefeet gives square feet.
        /// </summary>
        private const double
            oneMeterInFt = 3.28304535637149, squarefeet = 10.7639;

        /// <summary>
        /// Example: 2 m gives 2 × 3.28304535637149, about 6.566 ft.
        /// </summary>
        internal static double MetricToFeet(double d)
        {
            return d * oneMeterInFt;
        }

        /// <summary>
        /// Divides by the same factor, so FeetToMetric(MetricToFeet(d)) returns d up to rounding.
        /// </summary>
        internal static double FeetToMetric(double d)
        {
            return d * (1 / oneMeterInFt);
        }

        /// <summary>
        /// Example: 2 m² gives 2 × 10.7639 = 21.5278 ft².
        /// </summary>
        internal static double SquareMetersToFeet(double m2)
        {
            return m2 * squarefeet;
        }

        /// <summary>
        /// Converts a Kelvin value into the open frame's output unit; for any unit other than
        /// Celsius or Fahrenheit the input is returned unchanged. Example: 300 K becomes 26.85 when
        /// the output is Celsius.
        /// </summary>
        internal double KelvinToCurrentOutput(double inValue)
        {
            double outValue = inValue;
            switch (TemperatureConverter.ConvertFromAdapter(RadioMetric.OutputUnit))
            {
                case TemperatureUnit.Celsius:
                    outValue = Temperature.KelvinToCelsius(inValue);
                    break;
                case TemperatureUnit.Fahrenheit:
                    outValue = Temperature.KelvinToFahrenheit(inValue);
                    break;
            }

            return outValue;

        }

        /// <summary>
        /// Inverse of KelvinToCurrentOutput: a value in the frame's output unit becomes Kelvin, and
        /// units other than Celsius and Fahrenheit are returned as given.
        /// </summary>
        internal double ConvertToKelvin(double temperature)
        {
            switch (TemperatureConverter.ConvertFromAdapter(RadioMetric.OutputUnit))
            {
                case TemperatureUnit.Celsius:
                    temperature = Temperature.CelsiusToKelvin(temperature);
                    break;
                case TemperatureUnit.Fahrenheit:
                    temperature = Temperature.FahrenheitToKelvin(temperature);
                    break;
            }
            return temperature;
        }

        internal DistanceUnit DistanceUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a format from the fixed identifier string with no stream behind it;
        /// ThermalImageFile falls back to this when opening fails. A format created without a frame
        /// stays assigned even though false is returned.
        /// </summary>
        internal bool Open()
        {
            Clear();
            _iformat = CreateFormat();
            if (_iformat == null || _iformat.Frame == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The bytes are wrapped in a memory stream that the wrapper keeps as _stream; the frame is
        /// checked before Open is called on that stream.
        /// </summary>
        internal bool OpenFromFff(byte[] fff)
        {
            Clear();
            _stream = new MemoryStream(fff);
            // Create IR-format object over supplied stream.
            _iformat = _irsdkFactory.Create(_stream);

            if (_iformat == null || _iformat.Frame == null)
            {
                return false;
            }

            // Open iformat instance.
            _iformat.Open(_stream);

            return true;
        }

        /// <summary>
        /// The given stream becomes owned by the wrapper, so it is closed on the next Clear or
        /// Close even when opening fails.
        /// </summary>
        internal bool Open(Stream stream, bool onlyIr = true)
        {
            Clear();
            _stream = stream;
            _iformat = CreateFormat(stream, onlyIr);
            if (_iformat == null || _iformat.Frame == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a format by identifier and sets its load parameters. Unlike the Open variants it
        /// does not check for a frame, and it attaches no stream, so Save(Bitmap) throws until a
        /// stream is held.
        /// </summary>
        internal bool Create(string formatId, LoadParameters parameters)
        {
            Clear();
            _iformat = _irsdkFactory.Create(formatId);
            if (_iformat == null)
            {
                return false;
            }

            _iformat.LoadParameters = parameters;
            return true;
        }

        /// <summary>
        /// Crops the open format in place to rect.
        /// </summary>
        internal void Crop(Rectangle rect, string path)
        {
            Panorama.Crop(_iformat, rect);
        }

        /// <summary>
        /// Closes the image file.
        /// </summary>
        internal void Close()
        {
            // Closes only the stream; the format stays loaded, so frame data can still be read,
            // but Save(Bitmap) throws afterwards.
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }

        internal Stream GetStream()
        {
            return _stream;
        }

        /// <summary>
        /// Rewinds the held stream to position 0 so the new image is written from its start, and
        /// includes the overlay when one is given. Throws InvalidOperationException when no stream
        /// or format is held.
        /// </summary>
        internal void Save(Bitmap overlay)
        {
            if (_stream != null && _iformat != null)
            {
                _stream.Position = 0;
                if (overlay != null)
                {
                    _iformat.Save(_stream, overlay);
                }
                else
                {
                    _iformat.Save(_stream);
                }

                var format5 = Format5;
                if (format5 != null)
                {
                    //This is to make sure that the _exif filed is reloaded 
                    //(it stores an outdated filesize tag otherwise, a bug in Cronos or IrsdkWrapper 
                    //what the code does is this:
                    //1. Load stream with raw data
                    //2. Save stream (using different settings from load, but only some of them)
                    //3. Get Exif information (but it was not updated in 2)
                    format5.ForceReLoad();
                }
            }
            else
            {
                throw new InvalidOperationException("Image file closed");
            }
        }

        /// <summary>
        /// Writes to the caller's stream at its current position, leaves it open, and keeps the
        /// held stream unchanged.
        /// </summary>
        internal void Save(Stream targetStream, Bitmap overlay)
        {
            _iformat.Save(targetStream, overlay);
        }

        internal void Save(string filename, Bitmap overlay)
        {
            // Create truncates an existing file, so no old bytes remain after the new output.
            FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            // The previous stream is closed only after the new file has opened, so a failing
            // FileStream constructor leaves it in place; from then on Save(Bitmap) rewrites the
            // new file.
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
            _stream = stream;
            _iformat.Save(stream, overlay);
        }

        /// <summary>
        /// Saves only the current frame rather than the whole format, closes its own file
        /// afterwards, and leaves the held stream untouched.
        /// </summary>
        internal void SaveSnapshot(string filename, Bitmap overlay)
        {
            FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            Frame.Save(stream, overlay);
            stream.Close();
        }

        /// <summary>
        /// Returns 0 when nothing is open.
        /// </summary>
        internal int CheckNumberOfFrames()
        {
            if (Format != null)
            {
                return Format.Count;
            }

            return 0;
        }

        /// <summary>
        /// Reads 0 and ignores assignment while no format is open.
        /// </summary>
        internal int SelectedFrame
        {
            get { return Format?.SelectedIndex ?? 0; }
            set
            {
                if (Format != null)
                {
                    Format.SelectedIndex = value;
                }
            }
        }

        private IFormat CreateFormat()
        {
            return _irsdkFactory.Create("D5B14A85-19FE-452B-A92A-2D7F2D28BF76;IR;NOP");
        }

        private IFormat CreateFormat(Stream stream, bool onlyIr = true)
        {
            // Use stream with minimum capacity.
            Stream myStream = CreateStreamWithMinimumCapacityIfNeeded(stream);
            IFormat iformat = null;
            // The type is detected from myStream, which is either the input itself or an in-memory
            // copy, while the format is created for and opened on the original stream. Fcf and any
            // type not listed leave iformat null, so Open(Stream) returns false.
            ImgProc.ThermalImageType imgType = ImgProc.ValvobexFileFormat.ImageIdentifier.GetImageType(myStream);
            switch (imgType)
            {
                case ImgProc.ThermalImageType.Fff:
                    iformat = _irsdkFactory.Create(IrImageType.Fff);
                    break;
                // Seq and Csq share one format type, and JpgFff and MsxJpg share another.
                case ImgProc.ThermalImageType.Seq:
                case ImgProc.ThermalImageType.Csq:
                    iformat = _irsdkFactory.Create(IrImageType.Fsq);
                    break;
                case ImgProc.ThermalImageType.Jpg:
                    iformat = _irsdkFactory.Create(IrImageType.Jpg);
                    break;
                case ImgProc.ThermalImageType.JpgFff:
                case ImgProc.ThermalImageType.MsxJpg:
                    iformat = _irsdkFactory.Create(IrImageType.JpgFff);
                    break;
                case ImgProc.ThermalImageType.Ats:
                    iformat = _atsFactory.Create(stream);
                    break;
                case ImgProc.ThermalImageType.Ptw:
                    iformat = _irsdkFactory.Create(IrImageType.Ptw);
                    break;
                case ImgProc.ThermalImageType.Fpf:
                    iformat = _irsdkFactory.Create(IrImageType.Fpf);
                    break;
                case ImgProc.ThermalImageType.Stream:
                    iformat = _irsdkFactory.Create(IrImageType.Seq);
                    break;
                case ImgProc.ThermalImageType.Sfmov:
                    iformat = _irsdkFactory.Create(IrImageType.Sfmov);
                    break;
                case ImgProc.ThermalImageType.Img:
                    iformat = _irsdkFactory.Create(IrImageType.Img);
                    break;
                case ImgProc.ThermalImageType.Fcf:
                    // The FCF container plugin is not built (its IO library is not in the repo).
                    break;
            }

            iformat?.Open(stream);

            return iformat;
        }

        //Create a new stream with MinimumCapacity
        private static Stream CreateStreamWithMinimumCapacityIfNeeded(Stream input)
        {
            // A copy is made only when the stream cannot seek or is empty. It reads from the
            // current position to the end in 8192-byte chunks.
            if (StreamHasMinimumCapacity(input) == false)
            {
                long initialStreamPosition = input.CanSeek ? input.Position : 0; // To restore original position when done.
                try
                {
                    // Copy to new temporary stream.
                    var newStream = new MemoryStream();
                    byte[] buffer = new byte[8192];
                    int bytesRead = input.Read(buffer, 0, buffer.Length);
                    while (bytesRead > 0)
                    {
                        newStream.Write(buffer, 0, bytesRead);
                        bytesRead = input.Read(buffer, 0, buffer.Length);
                    }
                    return newStream;

                }
                finally
                {
                    //Reset stream.
                    if (input.CanSeek)
                    {
                        // Restores the caller's position so later reads of input start where they
                        // did before; a non-seekable stream cannot be restored and stays consumed.
                        input.Position = initialStreamPosition;
                    }
                }
            }
            return input;
        }

        /// <summary>
        /// Check if a CanSeek the stream - The message is "This stream does not support seek operations";
        /// Check if a length of the stream is not zero: "The file is empty"
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool StreamHasMinimumCapacity(Stream input)
        {
            // Length can throw for non-seekable or disposed streams, and both cases leave the flag
            // false. Such streams count as lacking capacity; for example, a stream that cannot
            // seek is copied to memory.
            bool hasLengthPossibility = false;

            try
            {
                hasLengthPossibility = input.Length != 0;
            }
            catch (NotSupportedException)
            {

            }

            catch (ObjectDisposedException)
            {

            }

            return input.CanSeek && hasLengthPossibility;
        }

        /// <summary>
        /// Uses read-write access unless the file is read-only, and any failure retries read-only;
        /// a failure on that retry propagates. FileShare.ReadWrite lets other handles keep the file
        /// open.
        /// </summary>
        internal static FileStream CreateFileStream(FileInfo info)
        {
            FileStream stream = null;
            try
            {
                // Open read write if possible.
                if (info.IsReadOnly)
                {
                    stream = new FileStream(info.FullName, FileMode.Open, FileAccess.Read,
                                            FileShare.ReadWrite);
                }
                else
                {
                    stream = new FileStream(info.FullName, FileMode.Open, FileAccess.ReadWrite,
                                            FileShare.ReadWrite);
                }
            }
            catch
            {
                // On failure open a read only stream.
                stream = new FileStream(info.FullName, FileMode.Open, FileAccess.Read,
                                        FileShare.ReadWrite);
            }
            return stream;
        }

        internal static bool IsIrImage(string fileName)
        {
            // The using block disposes the probing stream before the result is returned.
            using (var stream = CreateFileStream(new FileInfo(fileName)))
            {
                return IsIrImage(stream);
            }
        }

        internal static bool IsIrImage(Stream stream)
        {
            return ImgProc.ValvobexFileFormat.ImageIdentifier.IsRadiometricImage(stream);
        }

        /// <summary>
        /// Clean up routine.
        /// </summary>
        public void Dispose()
        {
            // Clears the format and stream first, then disposes the factory that created them.
            Clear();
            _irsdkFactory.Dispose();
            _irsdkFactory = null;
        }
    }
}
