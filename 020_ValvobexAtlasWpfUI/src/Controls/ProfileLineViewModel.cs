using System.Linq;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Extensions;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// ViewModel for a line profile chart.
    /// </summary>
    public class ProfileLineViewModel : Observable
    {
        #region Fields

        private string name;
        private bool isReversed;
        private string title;
        /// <summary>
        /// Fully opaque default colour, used until Stroke is set.
        /// </summary>
        private Color stroke = Color.FromArgb(0xFF, 0xE4, 0x23, 0x1B);
        private XyDataSeries<int, double> data;
        private double minimum;
        private double maximum;
        private double average;

        #endregion

        #region Properties

        /// <summary>
        /// Get and set the name of the line.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                // string.Equals treats two nulls as equal and compares by ordinal. A change in
                // case only still counts as a change and raises a notification.
                if (string.Equals(this.name, value)) { return; }
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// Get and set if the data should be reversed
        /// </summary>
        public bool IsReversed
        {
            get { return this.isReversed; }
            set
            {
                if (this.isReversed == value) { return; }
                this.isReversed = value;
                this.OnPropertyChanged(() => this.IsReversed);
            }
        }

        /// <summary>
        /// Get and set line title
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                if (string.Equals(this.title, value)) { return; }
                this.title = value;
                this.OnPropertyChanged(() => this.Title);
            }
        }

        /// <summary>
        /// Get and set color of line
        /// </summary>
        public Color Stroke
        {
            get { return this.stroke; }
            set
            {
                if (this.stroke == value) { return; }
                this.stroke = value;
                this.OnPropertyChanged(() => this.Stroke);
            }
        }

        /// <summary>
        /// Data used by ViewModel to present data for chart.
        /// </summary>
        public XyDataSeries<int, double> Data
        {
            get { return this.data; }
            set
            {
                // Only the reference is compared, and a new reference raises a change notification.
                // GetData always returns a new series, so each Update replaces it.
                if (ReferenceEquals(this.data, value)) { return; }
                this.data = value;
                this.OnPropertyChanged(() => this.Data);
            }
        }

        /// <summary>
        /// Updates values (Minimum, Maximum, Average and Data) in Viewmodel
        /// </summary>
        public void Update(ThermalImage image, MeasurementLine line)
        {
            // The series is built before the statistics are set. Minimum, Maximum and Average are
            // taken from the line as given and are not recomputed from the series.
            this.Data = GetData(image, line);
            this.Minimum = line.Min.Value;
            this.Maximum = line.Max.Value;
            this.Average = line.Average.Value;
        }

        /// <summary>
        /// Updates values (Minimum, Maximum, Average and Data) in Viewmodel
        /// </summary>
        public void Update(IProfileData profileData, IProfileLineData line)
        {
            // In this overload the values are not filtered, so every value in line.Values becomes
            // a chart point.
            this.Data = GetData(profileData, line);
            this.Minimum = line.Min;
            this.Maximum = line.Max;
            this.Average = line.Average;
        }

        /// <summary>
        /// Get and set Minimum value of temperature in line and used for statistics.
        /// </summary>
        public double Minimum
        {
            get { return this.minimum; }
            set
            {
                // Changes under 0.01 are ignored, so no notification is raised. For example, going
                // from 20.004 to 20.009 keeps 20.004, and the stored value can lag the source by
                // up to 0.01. The same rule applies to Maximum and Average.
                if (System.Math.Abs(this.minimum - value) < 0.01) { return; }
                this.minimum = value;
                this.OnPropertyChanged(() => this.Minimum);
            }
        }

        /// <summary>
        /// Get and set Maximum value of temperature in line and used for statistics.
        /// </summary>
        public double Maximum
        {
            get { return this.maximum; }
            set
            {
                if (System.Math.Abs(this.maximum - value) < 0.01) { return; }
                this.maximum = value;
                this.OnPropertyChanged(() => this.Maximum);
            }
        }

        /// <summary>
        /// Get and set Average value of temperature in line and used for statistics.
        /// </summary>
        public double Average
        {
            get { return this.average; }
            set
            {
                if (System.Math.Abs(this.average - value) < 0.01) { return; }
                this.average = value;
                this.OnPropertyChanged(() => this.Average);
            }
        }

        #endregion

        #region Private methods

        private XyDataSeries<int, double> GetData(ThermalImage image, MeasurementLine line)
        {
            // Values are passed through Filter using the line's own Min and Max. The chart may
            // then get fewer points than the line has, and its X positions are indexes into the
            // filtered list rather than positions along the line.
            var data = line.GetValues().Filter(line.Min.Value, line.Max.Value).ToList();

            // IsReversed is read only when the series is built. Setting it alone leaves the
            // current Data unchanged until the next Update call.
            if (this.IsReversed)
            {
                data.Reverse();
            }

            var series = new XyDataSeries<int, double>();

            // X runs from 0 to Count - 1 after any reversal, so a reversed line still starts at 0.
            // An empty list gives an empty series.
            for (int i = 0; i < data.Count; i++)
            {
                series.Append(i, data[i]);
            }

            return series;
        }

        private XyDataSeries<int, double> GetData(IProfileData image, IProfileLineData line)
        {
            var data = line.Values.ToList();

            if (this.IsReversed)
            {
                data.Reverse();
            }

            var series = new XyDataSeries<int, double>();

            for (int i = 0; i < data.Count; i++)
            {
                var yValue = data[i];

                series.Append(i, yValue);
            }

            return series;
        }

        #endregion
    }
}
