/*
 * Bit flags that combine with |. Default (3) equals Usb | Network, and All (2147483647) sets bits
 * 0 to 30.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
	[Flags]
	public enum Interface
	{
		None = 0x0,
		Usb = 1,
		Network = 2,
		Firewire = 4,
		Emulator = 8,
		Bluetooth = 16,
		Gigabit = 32,
		Usb3 = 64,
		Spinnaker = 128,
		FileSystem = 256,
		All = 2147483647,
		Default = 3
	}
}
