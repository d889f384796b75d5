namespace Valvobex.Atlas.Live.DeviceProtocols.Common
{
	/// <summary>
	/// Parsed by name from a parameter's Type attribute.
	/// </summary>
	internal enum DeviceCommandParameterType
	{
		INTEGER,
		UINT,
		BOOLEAN,
		DECIMAL,
		DOUBLE,
		STRING,
		COLLECTION
	}
}
