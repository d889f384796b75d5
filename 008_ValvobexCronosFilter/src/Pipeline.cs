/*
 * Keeps an ordered list of filters and runs them in turn, feeding each one's output to the next
 * through Update. Before each ColorizationFilter runs, Run pushes the scale settings into it. The
 * attached output image goes to the last list filter, or, when a rotation or mirror is set, to a
 * rotation stage that Run creates once and reuses. Dispose releases every listed filter as well as
 * the rotation stage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// Runs filters in turn, each one's output being the next one's input, then the pipeline's
    /// rotation and mirror. An attached output image receives the last stage's result.
    /// </summary>
    public class Pipeline : IDisposable
    {
        /// <summary>
        /// List order is processing order. The pipeline disposes these filters in Dispose, but
        /// Remove and Clear do not dispose them.
        /// </summary>
        private readonly List<IFilter> _filters = new List<IFilter>();
        private IPixels _outputImage;
        /// <summary>
        /// Created on the first Run that needs rotation or mirroring, then reused.
        /// </summary>
        private RotationFilter _rotation;
        /// <summary>
        /// By default, scale limits are taken from the frame.
        /// </summary>
        private bool _calculateScaleLimits = true;

        public int Count
        {
            get { return _filters.Count; }
        }

        /// <summary>
        /// A null filter (one the caller could not map) is not added.
        /// </summary>
        public void Add(IFilter filter)
        {
            if (filter != null)
                _filters.Add(filter);
        }

        /// <summary>
        /// Each filter goes through Add, so null entries are skipped.
        /// </summary>
        public void AddtoPipline(List<IFilter> filters)
        {
            foreach (var filter in filters)
                Add(filter);
        }

        public void Remove(IFilter filter)
        {
            _filters.Remove(filter);
        }

        public void Clear()
        {
            _filters.Clear();
        }

        public IFilter GetFilter(int index)
        {
            // An out-of-range index gives null instead of throwing.
            return index < 0 || index >= Count ? null : _filters[index];
        }

        /// <summary>
        /// The first colorization filter, or null.
        /// </summary>
        public IColorizationFilter GetColorizationFilter()
        {
            // Matches on the interface and returns the first one in list order.
            foreach (var filter in _filters)
            {
                if (filter is IColorizationFilter)
                    return (IColorizationFilter)filter;
            }
            return null;
        }

        public Bitmap ScaleRepresentation
        {
            get
            {
                var filter = GetColorizationFilter();
                return filter == null ? null : filter.ScaleRepresentation;
            }
        }

        /// <summary>
        /// True: colorization filters take the scale limits from the frame; false: from ScaleMin
        /// and ScaleMax.
        /// </summary>
        public bool CalculateScaleLimits
        {
            get { return _calculateScaleLimits; }
            set { _calculateScaleLimits = value; }
        }

        public double ScaleMin { get; set; }

        public double ScaleMax { get; set; }

        public float LowerThresholdAGC { get; set; }

        public float UpperThresholdAGC { get; set; }

        public bool IsScaleDirty
        {
            get
            {
                var filter = GetColorizationFilter();
                return filter != null && filter.IsScaleDirty;
            }
            set
            {
                var filter = GetColorizationFilter();
                if (filter != null)
                {
                    filter.IsScaleDirty = value;
                    // Setting true also marks the filter dirty so that the next run redraws it;
                    // setting false only clears the scale flag.
                    if (value)
                        filter.IsDirty = true;
                }
            }
        }

        /// <summary>Rotation of the result; null for none.</summary>
        public RotateFlipType? RotateFlip { get; set; }

        /// <summary>Mirroring of the result.</summary>
        public MirrorMode Flip { get; set; }

        /// <summary>The rotation in degrees that RotateFlip stands for.</summary>
        public double RotateDeg { get; set; }

        public void AttachOutputImage(IPixels outputImage)
        {
            _outputImage = outputImage;
        }

        public void DetachOutputImage()
        {
            // The output image is detached from every listed filter, but not from the rotation
            // stage, which Run re-attaches or detaches each time.
            _outputImage = null;
            foreach (var filter in _filters)
                filter.DetachOutputImage();
        }

        /// <summary>
        /// Affects only the listed filters, not the rotation stage.
        /// </summary>
        public void SetDirty(bool dirty)
        {
            foreach (var filter in _filters)
                filter.IsDirty = dirty;
        }

        public IPixels Run(ref IFrame frame)
        {
            // The frame itself is used as the starting pixels.
            return Run(ref frame, frame);
        }

        /// <summary>
        /// Runs on the frame's own pixels; forceUpdate first marks every filter dirty.
        /// </summary>
        public IPixels Run(ref IFrame frame, bool forceUpdate)
        {
            if (forceUpdate)
                SetDirty(true);
            return Run(ref frame);
        }

        public IPixels Run(ref IFrame frame, IPixels pixels)
        {
            // A mirror alone is enough to add the rotation stage.
            bool rotate = RotateFlip != null || Flip != MirrorMode.None;
            if (rotate)
            {
                if (_rotation == null)
                    _rotation = new RotationARGBFilter(true);
                _rotation.RotateFlip = RotateFlip;
                _rotation.Flip = Flip;
            }

            for (int i = 0; i < _filters.Count; i++)
            {
                var filter = _filters[i];
                // Tests for the concrete ColorizationFilter class, so a filter that only
                // implements IColorizationFilter does not get these settings.
                var colorization = filter as ColorizationFilter;
                if (colorization != null)
                {
                    colorization.CalculateScaleLimits = _calculateScaleLimits;
                    // ScaleMin and ScaleMax are pushed only when the limits are set by hand.
                    if (!_calculateScaleLimits)
                    {
                        colorization.ScaleMin = ScaleMin;
                        colorization.ScaleMax = ScaleMax;
                    }
                }
                // With three filters and no rotation, filter index 2 writes into the attached
                // image. With rotation or mirroring, every listed filter detaches, and the
                // rotation stage takes the output image instead.
                if (_outputImage != null && !rotate && i == _filters.Count - 1)
                    filter.AttachOutputImage(_outputImage);
                else
                    filter.DetachOutputImage();
                // The frame is passed by reference, so a filter may replace it for the stages that
                // follow.
                pixels = filter.Update(ref frame, pixels);
            }

            if (rotate)
            {
                if (_outputImage != null)
                    _rotation.AttachOutputImage(_outputImage);
                else
                    _rotation.DetachOutputImage();
                // The rotation stage runs last, on the final result of the list.
                pixels = _rotation.Update(ref frame, pixels);
            }
            return pixels;
        }

        public void Dispose()
        {
            foreach (var filter in _filters)
                filter.Dispose();
            _filters.Clear();
            if (_rotation != null)
            {
                _rotation.Dispose();
                _rotation = null;
            }
        }
    }
}
