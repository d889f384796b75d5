namespace Valvobex.Atlas.Image
{
	/// <summary>
	/// Describes audio formats supported in SDK version 1.1
	/// </summary>
	public enum VoiceAnnotationFormat
	{
		/// <summary>
		/// No audio information
		/// </summary>
		None,
		/// <summary>
		/// Stored as MP3 file
		/// </summary>
		Mp3,
		/// <summary>
		/// Stored as Wave file
		/// </summary>
		Wav,
		// Name used by other parts.
		Unknown = None
	}
}
