using System;
using System.Collections.Generic;
using Valvobex.Cronos.Fundamentals.Imaging;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// This class holds a frame's external sensors. Disposing it releases nothing, and it has no
    /// finalizer, so it owns no native memory.
    /// </summary>
    public class ExternalSensors : IExternalSensors, System.IDisposable
    {
        /// <summary>
        /// The list of external sensors attached to a frame.
        /// </summary>
        private System.Collections.Generic.List<Valvobex.Cronos.IR.IExternalSensor> _externalSensors;
        /// <summary>
        /// The list of external sensors attached to a frame.
        /// </summary>
        System.Collections.Generic.List<Valvobex.Cronos.IR.IExternalSensor> IExternalSensors.ExternalSensors { get { return _externalSensors; } }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        private void ReleaseResources()
        {
        }

        // Dispose and Finalize implementation

        /// <summary>Releases the unmanaged resources used by this object and, optionally, releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }


        public ExternalSensors()
        {
            // The list is created empty here and never replaced, so the property never returns
            // null.
            _externalSensors = new System.Collections.Generic.List<IExternalSensor>();
        }
    }
}
