using System;
using TinyMessenger;

namespace Valvobex.Atlas.Wpf.UI
{
    /// <summary>
    /// A drawing tool finished a shape; the viewer whose tool has this Guid adds it as a measurement.
    /// </summary>
    internal class AddedMeasurementShapeEvent : IAtlasMessage
    {
        public Guid Guid { get; set; }

        public object Sender { get; set; }
    }
}
