namespace Valvobex.Atlas.Live.DeviceProtocols.Common
{
	/// <summary>
	/// Each name is found in the manifest name of the embedded library it loads.
	/// </summary>
	internal enum CommandLibraries
	{
		BalthazarCommandsLibrary
	}
}
