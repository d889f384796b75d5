/*
 * Exposes a thermal image's ThermalParameters as bindable doubles for a parameter editor. Each
 * getter returns a fixed default while the image is not valid. Each setter ignores an invalid
 * image and changes smaller than 0.001, range-checks some values against Limits, writes into
 * ThermalParameters and raises OnSettingChanged. On every image change it compares the image's
 * temperature and distance units with the last ones seen and re-raises only the properties whose
 * display depends on the unit that changed. RelativeHumidityPercentage is a ×100 view of
 * RelativeHumidity that routes its writes through that property.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using Atlas.Image;

    internal class ParametersViewModel : RaiseHasChangesViewModel<ThermalImageViewModel, ThermalImage>
    {
        /// <summary>
        /// Snapshot of the units compared in OnImageChanged; kept current so each unit switch
        /// raises its notifications once.
        /// </summary>
        private TemperatureUnit lastTempUnit;

        private DistanceUnit lastDistanceUnit;

        public ParametersViewModel(ThermalImageViewModel thermalImageViewModel)
            : base(thermalImageViewModel)
        {
            // The unit snapshot must be taken at construction; otherwise the first OnImageChanged
            // would compare against default enum values and could raise notifications for a unit
            // that never changed.
            this.RegisterImageChanged(true);

            // force get initial Measurement Parameter Units
            this.ReadInitialUnits();
        }

        private void ReadInitialUnits()
        {
            // With no image the snapshot keeps its default values.
            var im = this.GetImage();
            if (im != null)
            {
                this.lastTempUnit = im.TemperatureUnit;
                this.lastDistanceUnit = im.DistanceUnit;
            }
        }

        protected override void OnImageChanged(object sender, ImageChangedEventArgs e)
        {
            // Base handling runs first, then the unit comparison on the image as it is now.
            base.OnImageChanged(sender, e);

            var thermalImage = this.GetImage();
            if (thermalImage != null)
            {
                // Notify temperature dialog that a change in measurement unit has occured.
                if (thermalImage.DistanceUnit != this.lastDistanceUnit)
                {
                    // Only Distance depends on the distance unit, so it is the only property
                    // re-raised here.
                    this.lastDistanceUnit = thermalImage.DistanceUnit;
                    this.OnPropertyChanged(() => this.Distance);
                }

                if (thermalImage.TemperatureUnit != this.lastTempUnit)
                {
                    // The three temperature properties are re-raised; emissivity, transmission and
                    // humidity are not tied to the temperature unit and stay untouched.
                    this.lastTempUnit = thermalImage.TemperatureUnit;
                    this.OnPropertyChanged(() => this.ReflectedTemperature);
                    this.OnPropertyChanged(() => this.AtmosphericTemperature);
                    this.OnPropertyChanged(() => this.ExternalOpticsTemperature);
                }
            }
        }

        #region ThermalParameters

        public double Emissivity
        {
            get
            {
                if (!this.IsImageValid)
                {
                    // Default shown while no valid image is available; setters do nothing in that
                    // state.
                    return 0.95;
                }

                return this.GetImage().ThermalParameters.Emissivity;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                // Differences under 0.001 are ignored, e.g. with the value at 0.95 a write of
                // 0.9504 changes nothing, while 0.952 is applied.
                if (System.Math.Abs(thermalImage.ThermalParameters.Emissivity - value) < 0.001)
                {
                    return;
                }

                // A value outside Limits.Emissivity is dropped with no setting-changed
                // notification raised.
                if (value >= Limits.Emissivity.Minimum && value <= Limits.Emissivity.Maximum)
                {
                    thermalImage.ThermalParameters.Emissivity = value;

                    this.OnSettingChanged(() => this.Emissivity);
                }
            }
        }

        public double ReflectedTemperature
        {
            get
            {
                if (!this.IsImageValid)
                {
                    return 0.0;
                }

                return this.GetImage().ThermalParameters.ReflectedTemperature;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                if (System.Math.Abs(thermalImage.ThermalParameters.ReflectedTemperature - value) < 0.001)
                {
                    return;
                }

                // ReflectedTemperature has no Limits check; any value that passes the 0.001 test
                // is written.
                thermalImage.ThermalParameters.ReflectedTemperature = value;

                this.OnSettingChanged(() => this.ReflectedTemperature);
            }
        }

        public double Distance
        {
            get
            {
                if (!this.IsImageValid)
                {
                    return 2.0;
                }

                return this.GetImage().ThermalParameters.Distance;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                if (System.Math.Abs(thermalImage.ThermalParameters.Distance - value) < 0.001)
                {
                    return;
                }

                // Distance is also written without a range check.
                thermalImage.ThermalParameters.Distance = value;
                this.OnSettingChanged(() => this.Distance);
            }
        }

        public double AtmosphericTemperature
        {
            get
            {
                if (!this.IsImageValid)
                {
                    return 0.0;
                }

                return this.GetImage().ThermalParameters.AtmosphericTemperature;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                if (System.Math.Abs(thermalImage.ThermalParameters.AtmosphericTemperature - value) < 0.001)
                {
                    return;
                }

                thermalImage.ThermalParameters.AtmosphericTemperature = value;

                this.OnSettingChanged(() => this.AtmosphericTemperature);
            }
        }

        public double ExternalOpticsTemperature
        {
            get
            {
                if (!this.IsImageValid)
                {
                    return 0.0;
                }

                return this.GetImage().ThermalParameters.ExternalOpticsTemperature;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                if (System.Math.Abs(thermalImage.ThermalParameters.ExternalOpticsTemperature - value) < 0.001)
                {
                    return;
                }

                thermalImage.ThermalParameters.ExternalOpticsTemperature = value;

                this.OnSettingChanged(() => this.ExternalOpticsTemperature);
            }
        }

        public double ExternalOpticsTransmission
        {
            get
            {
                if (!this.IsImageValid)
                {
                    return 1.0;
                }

                return this.GetImage().ThermalParameters.ExternalOpticsTransmission;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                if (System.Math.Abs(thermalImage.ThermalParameters.ExternalOpticsTransmission - value) < 0.001)
                {
                    return;
                }

                // Transmission is range-checked against Limits.ExternalOpticsTransmission; an
                // out-of-range value is dropped with no notification.
                if (value >= Limits.ExternalOpticsTransmission.Minimum && value <= Limits.ExternalOpticsTransmission.Maximum)
                {
                    thermalImage.ThermalParameters.ExternalOpticsTransmission = value;

                    this.OnSettingChanged(() => this.ExternalOpticsTransmission);
                }
            }
        }

        public double RelativeHumidity
        {
            get
            {
                if (!this.IsImageValid)
                {
                    // Humidity is held as a fraction, as the ×100 in RelativeHumidityPercentage
                    // shows; this default reads as 95 there.
                    return 0.95;
                }

                return this.GetImage().ThermalParameters.RelativeHumidity;
            }

            set
            {
                if (!this.IsImageValid)
                {
                    return;
                }

                var thermalImage = this.GetImage();

                if (System.Math.Abs(thermalImage.ThermalParameters.RelativeHumidity - value) < 0.001)
                {
                    return;
                }

                if (value >= Limits.RelativeHumidity.Minimum && value <= Limits.RelativeHumidity.Maximum)
                {
                    thermalImage.ThermalParameters.RelativeHumidity = value;

                    this.OnSettingChanged(() => this.RelativeHumidity);
                    // The percentage is derived from this value, so both properties are raised
                    // after an accepted write.
                    this.OnSettingChanged(() => this.RelativeHumidityPercentage);
                }
            }
        }
        
        public double RelativeHumidityPercentage
        {
            get
            {
                // E.g. a stored 0.45 reads as 45; while the image is invalid it reads 95 from the
                // default above.
                return this.RelativeHumidity * 100;
            }

            set
            {
                // This check uses percentage units, which is finer than the 0.001 fraction check
                // in RelativeHumidity. E.g. 45 to 45.05 passes here, but a fraction change of
                // 0.0005 is then ignored there.
                if (System.Math.Abs((this.RelativeHumidity * 100) - value) < 0.001)
                {
                    return;
                }

                // Goes through RelativeHumidity, so the invalid-image test, the 0.001 test and the
                // Limits range check all apply.
                this.RelativeHumidity = value * 0.01;
                // Raised even when RelativeHumidity rejected the value, so a bound view re-reads
                // and shows the stored percentage.
                this.OnSettingChanged(() => this.RelativeHumidityPercentage);
            }
        }

        #endregion
    }
}
