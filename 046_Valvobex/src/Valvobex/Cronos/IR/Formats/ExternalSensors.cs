/*
 * Holds a list of external sensors that is exposed only through the explicit
 * IExternalSensors.ExternalSensors property, which hands out the live list, so callers add or
 * remove entries on it directly.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using System;
    using System.Collections.Generic;

    public partial class ExternalSensors : IExternalSensors, IDisposable
    {
        public ExternalSensors()
        {
            _externalSensors = new List<IExternalSensor>();
        }

        private void ReleaseManaged()
        {
        }

        List<IExternalSensor> IExternalSensors.ExternalSensors
        {
            get { return this._externalSensors; }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManaged();
            }
        }

        /// <summary>
        /// Disposal goes through ReleaseManaged only; there is no finalizer, so Dispose(false) is
        /// never reached from this class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
