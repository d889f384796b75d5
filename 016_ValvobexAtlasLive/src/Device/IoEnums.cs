namespace Valvobex.Atlas.Live.Device
{
	// The external I/O settings are the camera's numbers, cast from the ints it reports; the repo
	// names none of their values.
	public enum IoType
	{
	}

	public enum IoDirection
	{
	}

	public enum IoPolarity
	{
	}

	public enum IoSensitivity
	{
	}

	public enum IoState
	{
	}

	public enum IoConfig
	{
	}
}
