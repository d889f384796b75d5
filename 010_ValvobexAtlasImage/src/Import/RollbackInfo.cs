namespace Valvobex.Atlas.Image.Import
{
	/// <summary>
	/// Camera and PC paths of a file, so that a transfer can be rolled back.
	/// </summary>
	internal struct RollbackInfo
	{
		public System.IO.FileInfo Entity;
		public string CameraFilePath;
		public string PcFilePath;
	}
}
