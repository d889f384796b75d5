/*
 * Holds one thermal image and an FFF builder configured with that image's format, and guards their
 * disposal with a lock. Load passes raw FFF bytes to the image and reports failure as false
 * instead of throwing; LoadFff instead loads bytes produced by the builder and announces the
 * change once.
 */
using Valvobex.Atlas.Image;
using Valvobex.Cronos.IR.Formats;
using System;

namespace Valvobex.Atlas.Live.Device
{
    internal class ThermalImageFrame : IDisposable
    {
        // IRSDK wrapper to manipulate the FFF.
        ManagedFffBase FffBase;

        public ThermalImageFrame()
        {
            FffBase = new ManagedFffBase();
            ThermalImage = new ThermalImage();
            ThermalImage.Create("2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF", false);
            // The builder takes the format of the image created just above, so the image must
            // exist and be created before this call.
            FffBase.SetIFormat(this.ThermalImage.IrsdkWrapper.Format);
        }

        readonly object lockObj = new object();

        #region Public data
        public ThermalImage ThermalImage { get; set; }

        public bool IsDisposed { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            // The lock and flag make the body run once even under repeated or concurrent calls;
            // the image is checked first because it may already have been disposed through the
            // public property.
            lock (lockObj)
            {
                if (IsDisposed)
                {
                    return;
                }

                if (!ThermalImage.IsDisposed)
                {
                    ThermalImage.Dispose();
                }

                FffBase.Dispose();
                IsDisposed = true;
            }
        }


        /// <summary>
        /// Load bytes into the image
        /// </summary>
        /// <param name="fff">raw data in a byte array</param>
        public bool Load(byte[] fff)
        {
            bool success = false;
            try
            {
                // A disposed image or any exception during loading yields false.
                if (!ThermalImage.IsDisposed)
                {
                    success = ThermalImage.Load(fff);
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Load Fff
        /// </summary>
        private void LoadFff()
        {
            ThermalImage.EnterLock();
            // Notifications stay silenced through the load and Swap; the finally block unlocks,
            // re-enables them and fires one change event, even when loading fails.
            ThermalImage.IsSilent = true;

            try
            {
                byte[] fffBytes = this.GetValvobexFileFormat();
                ThermalImage.InternalLoadData(fffBytes);
                ThermalImage.Swap();
            }
            catch (Exception)
            {
            }
            finally
            {
                ThermalImage.ExitLock();
                ThermalImage.IsSilent = false;
                ThermalImage.FireChanged();
            }
        }

        /// <summary>
        /// Gets the Valvobex file format
        /// </summary>
        public byte[] GetValvobexFileFormat()
        {
            return this.FffBase.GetValvobexFileFormat();
        }
        #endregion
    }
}
