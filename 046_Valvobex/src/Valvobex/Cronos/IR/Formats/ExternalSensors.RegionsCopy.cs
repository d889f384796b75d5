using System;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Collection of external sensors.
    /// </summary>
    public partial class ExternalSensors : Valvobex.Cronos.IR.Formats.IExternalSensors, IDisposable
    {
        #region // Constructor ( ExternalSensors() )
        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalSensors()
        {
            // Create the collection of external sensors.
            _externalSensors = new System.Collections.Generic.List<Valvobex.Cronos.IR.Formats.IExternalSensor>();
        } // ExternalSensors()
        #endregion // ExternalSensors()

        #region // Release ( Release() )
        /// <summary>
        /// Called only from Dispose(true), so it runs on explicit disposal and never from a
        /// finalizer.
        /// </summary>
        private void Release()
        {
        } // Release()
        #endregion // Release()

        #region // Interface IExternalSensors
        /// <summary>
        /// Property to access the list of external sensors.
        /// </summary>
        System.Collections.Generic.List<Valvobex.Cronos.IR.Formats.IExternalSensor> Valvobex.Cronos.IR.Formats.IExternalSensors.ExternalSensors
        {
            get
            {
                // Returns the live list, not a copy, so callers that add or remove sensors change
                // this object's contents.
                return _externalSensors;
            }
        } // System.Collections.Generic.List<IExternalSensor> ExternalSensors
        #endregion // Interface IExternalSensors

        #region // IDisposable implementation
        /// <summary>
        /// From IDisposable.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Release runs only when disposing is true; a false call releases nothing.
            if (disposing)
                Release();
        } // void Dispose( [MarshalAs( UnmanagedType::U1 )] bool disposing )

        /// <summary>
        /// From IDisposable.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) must run before SuppressFinalize so cleanup happens before the
            // finalizer is skipped.
            Dispose(true);

            // Calling Dispose twice calls Release twice.
            GC.SuppressFinalize(this);
        } // void Dispose()
        #endregion // IDisposable implementation
    } // public class ExternalSensors : Valvobex.Cronos.IR.Formats.IExternalSensors, IDisposable
} // namespace
