/*
 * Gives managed access to a native image sequence. Open allocates the native sequence object the
 * first time it is called and points the inherited fff_ at it, so base-class crop and rotation
 * calls act on the sequence; it then attaches a wrapper around the caller's stream. Navigation
 * members change which image is shown, and Save writes back through the native layer. GetStats
 * reads statistics from the IFormat object set with SetIFormat, either for the whole frame or for
 * one measurement or delta found by its identifier. Clear closes the stream wrapper before the
 * base class marks the object disposed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.IRSdk;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Managed representation of a sequence of Valvobex infrared (IR) images.
    /// </summary>
    public partial class ManagedSeq : ManagedFffBase
    {
        protected unsafe SeqBase* seq_;
        /// <summary>
        /// Wraps the stream passed to Open. Each new Open closes and replaces it, GetStream returns
        /// it and Clear closes it.
        /// </summary>
        protected StreamWrapper streamWrapper_;
        /// <summary>
        /// When true, Clear leaves the wrapped stream open and only drops the reference.
        /// </summary>
        protected Boolean isStreamReadOnly_;

        public ManagedSeq()
        {
            streamWrapper_ = null;
        }

        public override unsafe void Open(System.IO.Stream stream, Boolean upsample)
        {
            // The native sequence object is created once; later Open calls reuse it and only swap
            // the stream.
            if (seq_ == null)
            {
                // The same byte count must go to both @new and delete, so it is held in one
                // constant.
                const ulong seqBaseSize = 112;
                SeqBase* allocated = (SeqBase*)ManagedFFF.@new(seqBaseSize);
                SeqBase* created;
                try
                {
                    // If allocation returns null, created is null and seq_ stays null.
                    if (allocated != null)
                    {
                        created = ManagedFFF.seq_CreateFromStream(allocated);
                    }
                    else
                        created = null;
                }
                catch
                {
                    // Frees the raw block only when seq_CreateFromStream throws, then rethrows the
                    // original exception; on success the block belongs to seq_.
                    if (allocated != null)
                        ManagedFFF.delete(allocated, seqBaseSize);
                    throw;
                }
                seq_ = created;
            }
            // Pointing the base pointer at the sequence lets inherited members such as
            // GetRotation, SetCrop and IsSketchEnabled act on it.
            fff_ = (FffBase*)seq_;

            // The old wrapper is closed before the new one replaces it, so reopening does not
            // leave the previous stream open.
            if (streamWrapper_ != null)
                streamWrapper_.Close();

            StreamWrapper stream_ = new StreamWrapper(stream);
            streamWrapper_ = stream_;
            // The native sequence reads through the handle from the new wrapper, which stays
            // referenced in streamWrapper_.
            ManagedFFF.seq_OpenWithStream(seq_, stream_.getNative());
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Saves the sequence to the file it was opened with.
        /// </summary>
        public virtual unsafe void Save()
        {
            // Writes through the stream attached by Open; a false result from the native save
            // becomes an IOException without a message.
            if (!ManagedFFF.fff_SaveWithStream(seq_))
                throw new System.IO.IOException();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Saves the sequence to a stream. Optionally indexes all pixels of the images to be read in raw mode later.
        /// </summary>
        public virtual void Save(System.IO.Stream stream, Boolean compress)
        {
            // Delegates to the four-argument overload, passing null as the third argument, true
            // for indexing and compress unchanged.
            Save(stream, compress, null, true);
        }

        /// <summary>
        /// Saves the sequence to a stream. Does not index pixels.
        /// </summary>
        public virtual void Save(System.IO.Stream stream)
        {
            // Same overload, with compression and indexing both off.
            this.Save(stream, false, null, false);
        }

        #region Indexing and related methods

        public unsafe int SelectedIndex
        {
            get 
            {
                int result = ManagedFFF.seq_GetImageIndex(seq_);
                System.GC.KeepAlive(this);
                return result;
            }
            set
            {
                // The setter discards the Boolean that seq_ShowImage returns; MoveTo returns it to
                // the caller.
                ManagedFFF.seq_ShowImage(seq_, value);
                System.GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Moves to the given index.
        /// </summary>
        public unsafe Boolean MoveTo(int index)
        {
            Boolean result = ManagedFFF.seq_ShowImage(seq_, index);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Moves to the first image.
        /// </summary>
        public unsafe void First()
        {
            ManagedFFF.seq_First(seq_);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Moves to the last image.
        /// </summary>
        public unsafe void Last()
        {
            ManagedFFF.seq_Last(seq_);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Moves to the next image.
        /// </summary>
        public unsafe Boolean Next()
        {
            // Returns the native Boolean unchanged, as MoveTo and Previous do.
            Boolean result = ManagedFFF.seq_Next(seq_);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Moves to the previous image.
        /// </summary>
        public unsafe Boolean Previous()
        {
            Boolean result = ManagedFFF.seq_Previous(seq_);
            System.GC.KeepAlive(this);
            return result;
        }

        #endregion

        public ImageResults GetStats()
        {
            // A null format, or one that is not IFormat7, gives null, as does a frame without
            // IRadiometric data.
            IFormat frame = format_;
            IFormat7 seqFrame = frame as IFormat7;
            if (seqFrame == null)
                return null;

            IRadiometric radiometricObject = frame.Frame as IRadiometric;
            if (radiometricObject == null)
                return null;

            ImageResults ir = new ImageResults();
            int width = ((IPixels)(format_.Frame)).Width;
            int height = ((IPixels)(format_.Frame)).Height;
            // Statistics cover the whole frame: a 640 by 480 frame gives Rectangle(0, 0, 640,
            // 480).
            Rectangle r = new Rectangle(0, 0, width, height);
            StatisticsValues stats = radiometricObject.GetStatistics(r);
            ir.ImageAvg = stats.Avg;
            ir.ImageMax = stats.Max;
            ir.ImageMin = stats.Min;
            ir.ImageStdev = stats.StdDev;
            ir.ImageSum = stats.Sum;
            // The timestamp is the frame's CreationTime.
            DateTime time = ((IFormat)seqFrame).Frame.CreationTime;
            ir.DateTime = time;

            return ir;
        }

        /// <summary>
        /// guidShape is compared through Guid.Equals(object), which matches only a boxed Guid with
        /// the same value, so any other value type never matches a measurement or a delta.
        /// </summary>
        public MeasureResult GetStats(ValueType guidShape)
        {
            IFormat frame = format_;
            IFormat7 seqFrame = frame as IFormat7;
            if (seqFrame == null)
                return null;

            IRadiometric radiometricObject = frame.Frame as IRadiometric;
            if (radiometricObject == null)
                return null;

            // The cast requires the frame to implement IMeasurements; otherwise it throws
            // InvalidCastException.
            IMeasurements measurements = (IMeasurements)format_.Frame;
            if (measurements == null)
                return null;

            MeasureResult measureResult = new MeasureResult();
            IMeasurement measurement = GetMeasurement(measurements, guidShape);
            if (measurement != null)
            {
                // Update refreshes the measurement before its values are read. A spot fills only
                // Max and leaves Min and Avg at their defaults; an area, polygon, ellipse or line
                // fills all three; any other type returns null.
                measurement.Update();
                if (measurement is ISpot)
                {
                    ISpot spot = measurement as ISpot;
                    measureResult.Max = spot.Value;
                }
                else if (measurement is IArea)
                {
                    IArea area = measurement as IArea;
                    measureResult.Max = area.Max;
                    measureResult.Avg = area.Average;
                    measureResult.Min = area.Min;
                }
                else if (measurement is IPolygon)
                {
                    IPolygon polygon = measurement as IPolygon;
                    measureResult.Max = polygon.Max;
                    measureResult.Avg = polygon.Average;
                    measureResult.Min = polygon.Min;
                }
                else if (measurement is IEllipse)
                {
                    IEllipse ellipse = measurement as IEllipse;
                    measureResult.Max = ellipse.Max;
                    measureResult.Avg = ellipse.Average;
                    measureResult.Min = ellipse.Min;
                }
                else if (measurement is ILine)
                {
                    ILine line = measurement as ILine;
                    measureResult.Max = line.Max;
                    measureResult.Avg = line.Average;
                    measureResult.Min = line.Min;
                }
                else
                    return null;
                Guid id = measurement.UniqueIdentifier;
                measureResult.Id = id;
            }
            else
            {
                // When no measurement matches, the frame's deltas are searched by identifier. The
                // first match sets Max and Id. With no match both keep their defaults, and a
                // result is still returned with DateTime set.
                IDeltas deltas = format_.Frame as IDeltas;
                for (ulong i = 0; i < (ulong)deltas.Deltas.Count; ++i)
                {
                    Guid id2 = deltas.Deltas[(int)i].UniqueIdentifier;
                    if (id2.Equals(guidShape))
                    {
                        int id = (int)i;
                        measureResult.Max = deltas.Deltas[id].Value;
                        Guid id3 = deltas.Deltas[id].UniqueIdentifier;
                        measureResult.Id = id3;
                        break;
                    }
                }
            }
            DateTime time = ((IFormat)seqFrame).Frame.CreationTime;
            measureResult.DateTime = time;
            return measureResult;
        }

        /// <summary>
        /// Gets wrapper for current stream.
        /// </summary>
        /// <returns>Stream wrapper if any was set, or null otherwise.</returns>
        public StreamWrapper GetStream()
        {
            return streamWrapper_;
        }

        protected override void Clear([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The stream is handled only while the object is not yet disposed and only on explicit
            // disposal; once base.Clear sets _disposed, later calls skip this block.
            if (!this._disposed && disposing)
            {
                StreamWrapper streamWrapper_ = this.streamWrapper_;
                if (streamWrapper_ != null)
                {
                    if (!isStreamReadOnly_)
                    {
                        streamWrapper_.Close();
                    }
                }
                this.streamWrapper_ = null;
            }
            // Runs on both dispose paths, so format_ is dropped and _disposed is set either way.
            base.Clear(disposing);
        }

        /// <summary>
        /// Searches polygons, then spots, lines, ellipses and areas, and returns the first object
        /// whose identifier equals guid, or null when none does; with duplicate identifiers the
        /// collection searched first wins.
        /// </summary>
        protected IMeasurement GetMeasurement(IMeasurements measurements, ValueType guid)
        {
            for (ulong i = 0; i < (ulong)measurements.Polygons.Count; ++i)
            {
                Guid Id = measurements.Polygons[(int)i].UniqueIdentifier;
                if (Id.Equals(guid))
                {
                    return measurements.Polygons[(int)i];
                }
            }
            for (ulong i = 0; i < (ulong)measurements.Spots.Count; ++i)
            {
                Guid Id = measurements.Spots[(int)i].UniqueIdentifier;
                if (Id.Equals(guid))
                {
                    return measurements.Spots[(int)i];
                }
            }
            for (ulong i = 0; i < (ulong)measurements.Lines.Count; ++i)
            {
                Guid Id = measurements.Lines[(int)i].UniqueIdentifier;
                if (Id.Equals(guid))
                {
                    return measurements.Lines[(int)i];
                }
            }
            for (ulong i = 0; i < (ulong)measurements.Ellipses.Count; ++i)
            {
                Guid Id = measurements.Ellipses[(int)i].UniqueIdentifier;
                if (Id.Equals(guid))
                {
                    return measurements.Ellipses[(int)i];
                }
            }
            for (ulong i = 0; i < (ulong)measurements.Areas.Count; ++i)
            {
                Guid Id = measurements.Areas[(int)i].UniqueIdentifier;
                if (Id.Equals(guid))
                {
                    return measurements.Areas[(int)i];
                }
            }
            return null;
        }
    }
}
