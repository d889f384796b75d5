/*
 * Off, Half and Quarter are 0 to 2, so Off is the default value.
 */
using System;

namespace Valvobex.Atlas.Live.Remote
{
	public enum Windowing
	{
		Off,
		Half,
		Quarter
	}
}
