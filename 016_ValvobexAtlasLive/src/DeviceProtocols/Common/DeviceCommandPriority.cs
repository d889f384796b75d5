/*
 * Seven priority levels numbered from 0 (IDLE) to 6 (REAL_TIME), rising in that order.
 */
namespace Valvobex.Atlas.Live.DeviceProtocols.Common
{
	internal enum DeviceCommandPriority
	{
		IDLE,
		VERY_LOW,
		LOW,
		NORMAL,
		HIGH,
		VERY_HIGH,
		REAL_TIME
	}
}
