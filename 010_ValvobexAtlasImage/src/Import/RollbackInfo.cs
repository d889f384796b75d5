namespace Valvobex.Atlas.Image.Import
{
	/// <summary>
	/// Camera and PC paths of a file, and where the file it replaced is kept, so that a transfer can be rolled back.
	/// </summary>
	internal struct RollbackInfo
	{
		public System.IO.FileInfo Entity;
		public string CameraFilePath;
		public string PcFilePath;
		public string BackupFilePath;
	}
}
