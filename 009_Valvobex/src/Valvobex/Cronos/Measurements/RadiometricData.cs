/*
 * A plain holder for radiometric parameters: distance, emissivity, temperatures, transmission,
 * humidity and external optics values. Polygon.Update passes it to GetStatistics in place of the
 * frame's own values when it is set.
 */
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Measurements
{
	public class RadiometricData : IRadiometricData
	{
		public double Distance
		{
			get;
			set;
		}

		public double Emissivity
		{
			get;
			set;
		}

		public double ReflectedTemperature
		{
			get;
			set;
		}

		public double Transmission
		{
			get;
			set;
		}

		public double AtmosphericTemperature
		{
			get;
			set;
		}

		public double RelativeHumidity
		{
			get;
			set;
		}

		public double ExternalOpticsTemperature
		{
			get;
			set;
		}

		public double ExternalOpticsTransmission
		{
			get;
			set;
		}

		public double ReferenceTemperature
		{
			get;
			set;
		}

		/// <summary>
		/// The setter is private, so only the copy constructor can make this true. The
		/// parameterless constructor leaves it false and every double at zero.
		/// </summary>
		public bool IsComputableTransmission
		{
			get;
			private set;
		}

		public RadiometricData()
		{
		}

		/// <summary>
		/// Copies every value, including IsComputableTransmission, from any IRadiometricData. A
		/// null argument throws on the first property read.
		/// </summary>
		public RadiometricData(IRadiometricData radiometricData)
		{
			Distance = radiometricData.Distance;
			Emissivity = radiometricData.Emissivity;
			ReflectedTemperature = radiometricData.ReflectedTemperature;
			Transmission = radiometricData.Transmission;
			AtmosphericTemperature = radiometricData.AtmosphericTemperature;
			RelativeHumidity = radiometricData.RelativeHumidity;
			ExternalOpticsTemperature = radiometricData.ExternalOpticsTemperature;
			ExternalOpticsTransmission = radiometricData.ExternalOpticsTransmission;
			ReferenceTemperature = radiometricData.ReferenceTemperature;
			IsComputableTransmission = radiometricData.IsComputableTransmission;
		}
	}
}
