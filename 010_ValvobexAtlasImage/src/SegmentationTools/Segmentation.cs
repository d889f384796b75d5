/*
 * Provides magic-wand segmentation for an image by wrapping the IR library's segmentation tools.
 * MagicWand reaches those tools through the wrapper's current Frame on each call. When that frame
 * does not implement ISegmentationTools, the list and add calls return null and clearing does
 * nothing. MagicWrapper adapts one library wand to this library's IMagicWand, forwarding each call
 * and wrapping each statistic in a ThermalValue.
 */
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Atlas.Image.Interfaces;
using ISegmentation = Valvobex.Atlas.Image.Interfaces.ISegmentation;

namespace Valvobex.Atlas.Image.SegmentationTools
{
    internal class MagicWand
    {
        private readonly IrsdkWrapper _irsdk;
        private readonly ThermalImage _irImage;

        internal MagicWand(IrsdkWrapper image, ThermalImage irImage)
        {
            _irsdk = image;
            _irImage = irImage;
        }

        internal List<IMagicWand> MagicWands
        {
            get
            {
                // Each read builds a new list of new wrappers, so wrapper instances are not kept
                // between reads. Null means the frame has no segmentation tools, while an empty
                // list means it has no wands.
                List<IMagicWand> retVal = new List<IMagicWand>();
                if (_irsdk.Frame is Cronos.IR.Formats.ISegmentationTools now)
                {
                    foreach(var wand in now.MagicWands)
                    {
                        retVal.Add(new MagicWrapper(wand, _irsdk));
                    }
                    return retVal;
                }
                return null;
            }
        }
        internal IMagicWand AddMagicWand()
        {
            if (_irsdk.Frame is Cronos.IR.Formats.ISegmentationTools now)
            {
                // The new library wand is wrapped; null is returned when the frame lacks
                // segmentation tools.
                return new MagicWrapper(now.AddMagicWand(), _irsdk);
            }
            return null;
        }
        internal IMagicWand AddMagicWand(string name)
        {
            if (_irsdk.Frame is Cronos.IR.Formats.ISegmentationTools now)
            {
                return new MagicWrapper(now.AddMagicWand(name), _irsdk);
            }
            return null;
        }
        internal void ClearMagicWands()
        {
            if (_irsdk.Frame is Cronos.IR.Formats.ISegmentationTools now)
            {
                // Clears the library's own collection, so wrappers returned earlier still refer to
                // wands that are no longer in it.
                now.MagicWands.Clear();
            }
        }
    }

    internal class MagicWrapper : IMagicWand
    {
        private readonly IrsdkWrapper _irsdk;
        internal Cronos.IR.Formats.IMagicWand MagicWand { get; set; }

        internal MagicWrapper(Cronos.IR.Formats.IMagicWand magicWand, IrsdkWrapper image)
        {
            MagicWand = magicWand;
            _irsdk = image;
        }

        public float ToleranceLevel
        {
            get => MagicWand.ToleranceLevel;
            set => MagicWand.ToleranceLevel = value;
        }
        public string Name { get => MagicWand.Name;
            set => MagicWand.Name = value;
        }

        public void AddRegion(Point seed)
        {
            MagicWand.AddRegion(seed);
        }

        public void RemoveRegion(Point seed)
        {
            MagicWand.RemoveRegion(seed);
        }

        /// <summary>
        /// A new ThermalValue is built on each read from the wand's current result.
        /// </summary>
        public ThermalValue Min => new ThermalValue(MagicWand.Min);

        public ThermalValue Max => new ThermalValue(MagicWand.Max);

        public ThermalValue Average => new ThermalValue(MagicWand.Average);

        public ThermalValue StdDev => new ThermalValue(MagicWand.StdDev);

        public ThermalValue Sum => new ThermalValue(MagicWand.Sum);

        public Point Coldspot => MagicWand.Coldspot;

        public Point Hotspot => MagicWand.Hotspot;

        /// <summary>
        /// The array is passed through as is in both directions.
        /// </summary>
        public byte[] Mask { get => MagicWand.Mask; set => MagicWand.Mask = value; }

        public void Dilate()
        {
            MagicWand.Dilate();
        }

        public void Erode()
        {
            MagicWand.Erode();
        }

        public void Invert()
        {
            MagicWand.Invert();
        }

        public void Reset()
        {
            MagicWand.Reset();
        }
    }
}
