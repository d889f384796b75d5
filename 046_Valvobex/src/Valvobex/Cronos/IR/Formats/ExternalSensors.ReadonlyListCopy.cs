/*
 * Keeps a list of external sensors, hands it out through the explicit
 * IExternalSensors.ExternalSensors property, and supports the standard dispose pattern.
 */
using System;
using Valvobex.Cronos.Common.ProcessingUnits;
using Valvobex.Cronos.Common;

namespace Valvobex.Cronos.IR.Formats
{
    public class ExternalSensors : IExternalSensors , IDisposable
    {
        private readonly System.Collections.Generic.List<IExternalSensor> sensors;

        public ExternalSensors()
        {
            sensors = new System.Collections.Generic.List<IExternalSensor>();
        }
        private void ReleaseResources()
        {
        }
        /// <summary>
        /// Returns the live list, not a copy, so anything a caller adds or removes is seen by every
        /// other holder of this object.
        /// </summary>
        System.Collections.Generic.List<IExternalSensor> IExternalSensors.ExternalSensors
        {
            get { return this.sensors; }
        }

        /// <summary>
        /// Only a true argument, as passed by Dispose(), reaches ReleaseResources; a false argument
        /// does nothing.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
                return;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }
}
