using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// A change of the image's colouring, told to the image view model so it marks pending changes.
    /// </summary>
    public class ColorizationChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Sets a thermal image's colour distribution and tells the owner when it changed.
    /// </summary>
    public class ColorDistributionManager : IRelease
    {
        private ThermalImage thermalImage;

        public ColorDistributionManager(ThermalImage thermalImage)
        {
            this.thermalImage = thermalImage;
        }

        public event EventHandler<ColorizationChangedEventArgs> ColorizationChanged;

        public ColorDistribution ColorDistribution
        {
            get { return thermalImage.ColorDistribution; }
            set
            {
                if (thermalImage == null || thermalImage.ColorDistribution == value)
                {
                    return;
                }
                thermalImage.ColorDistribution = value;
                var handler = ColorizationChanged;
                if (handler != null)
                {
                    handler(this, new ColorizationChangedEventArgs());
                }
            }
        }

        public void Release()
        {
            ColorizationChanged = null;
            thermalImage = null;
        }
    }
}
