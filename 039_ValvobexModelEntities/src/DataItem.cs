/*
 * Serves as the base for library items backed by a file, computing a hash and a JPEG thumbnail
 * from the file's contents. Initialize opens the file at FullName, or uses a stream handed in, and
 * exposes it through SourceStream only while InternalInitialize runs; subclasses supply
 * CreateThumbnail and InternalSaveFile. Saving runs the base save, then writes a dirty file and
 * reinitializes so the hash, thumbnail and modification date follow the new content.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Valvobex.Model.Entities.Interfaces;
using Valvobex.Cronos.Diagnostics;
using System.Drawing.Imaging;

namespace Valvobex.Model.Entities
{
	public abstract class DataItem : LibraryItem, IDataEntity
	{
		#region Private consts
		private const int THUMBNAIL_QUALITY = 85;
        protected const int THUMBNAIL_WIDTH = 120;
		private const string DATE_HOUR_MINUTE_SECOND_STRING = "dd-hh-mm-ss";
		private const string REPORTIR_FOLDER = "ReporterIR";
		#endregion

		#region Private Members
		private bool _isDirty;
		private bool _isFileDirty;
		protected System.Drawing.Image _cachedOverlayImage;
		#endregion

		#region Abstract Methods
		protected abstract void CreateThumbnail(bool loadDcImage = true);
		protected abstract void InternalSaveFile();
		#endregion

		#region Public Properties
		public virtual byte[] Thumbnail { get; set; }
		public virtual string Path { get; set; }
		public virtual byte[] HashCode { get; set; }
		#endregion

		#region Ctor
		public DataItem() { }

		protected DataItem(DataItem source, bool copy, bool exact)
			: base(source, copy, exact)
		{
			DeepCloneMembers(source);
		}

		private void DeepCloneMembers(DataItem source)
		{
			HashCode = source.HashCode;
			IsFileDirty = source.IsFileDirty;
            Thumbnail = source.Thumbnail;
            Path = source.Path;
        }

		/// <summary>
		/// Name must be set beforehand, because the collision check uses FullName. The folder is
		/// the temp path plus ReporterIR plus the current time as day-hour-minute-second. While a
		/// file of the same name exists there, a same-named subfolder is nested in, as in
		/// 14-09-30-05\14-09-30-05.
		/// </summary>
		protected void SetPathToTempFolder()
		{
			string subFolder = DateTime.Now.ToString(DATE_HOUR_MINUTE_SECOND_STRING);
			var dirInfo = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), REPORTIR_FOLDER, subFolder));

			this.Path = dirInfo.FullName;

            //NOTE:  Incase there is a naming confilict then add a subfolder to the Path.
			while(System.IO.File.Exists(this.FullName))
			{
				dirInfo = dirInfo.CreateSubdirectory(dirInfo.Name);
				this.Path = dirInfo.FullName;
			}
		}
		#endregion

		#region Protected Properties
		/// <summary>
		/// Non-null only during Initialize, Initialize(Stream) or InitThumbnail, which set it, run
		/// their work, and clear it in a finally block.
		/// </summary>
		protected System.IO.Stream SourceStream { get; private set; }
		#endregion

		#region Public Properties
		/// <summary>
		/// Reads true when either the entity flag or the file flag is set, so setting it to false
		/// still reads true until IsFileDirty is also cleared.
		/// </summary>
		public override bool IsDirty
		{
			get { return _isDirty || IsFileDirty; }
			set { _isDirty = value; }
		}

		public virtual bool IsFileDirty
		{
			get { return _isFileDirty; }
			set { _isFileDirty = value; }
		}

		public virtual bool IsValid { get; private set; }
		
		public virtual string FullName
		{
			get { return System.IO.Path.Combine(Path, Name); }
			set
			{
				Name = System.IO.Path.GetFileName(value);
				Path = System.IO.Path.GetDirectoryName(value);
			}
		}

		public bool IsSequence { get { return EntitiesUtilities.IsSequence(this); } }

		#region IDataEntity implementation
        /// <summary>This property is not really intended to be set, so the setter should never be called, but if it is, it will be safe.</summary>
        System.Drawing.Image IDataEntity.Thumbnail
        {
            get { return ThumbnailAsImage; }
            set { ThumbnailAsImage = value; }
        }
        #endregion

        protected System.Drawing.Image ThumbnailAsImage
        {
            get
            {
                if(Thumbnail != null)
                {
                    // The decoded bitmap is copied into a new Bitmap before the stream is
                    // disposed, because a GDI+ Bitmap built from a stream needs that stream for
                    // its lifetime. Bytes that do not decode raise ArgumentException, which is
                    // logged and yields null.
                    using (var stream = new MemoryStream(Thumbnail) { Position = 0 })
                    {
                        try
                        {
                            using (var original = new System.Drawing.Bitmap(stream))
                            {
                                return new System.Drawing.Bitmap(original);
                            }
                        }
                        catch (ArgumentException ae)
                        {
			                Log.Logger.TraceError(ae.Message, ae);
		                }
                    }
                }

                return null;
            }
            set
            {
                _cachedOverlayImage = value;
                if (_cachedOverlayImage != null)
                {
                    Thumbnail = SerializeThumbnail(GetThumbnailImage(_cachedOverlayImage));
                }
                else
                {
                    Thumbnail = null;
                }
            }
        }
        #endregion
		#region Init
		public virtual void Reinitialize()
		{
			Thumbnail = null;
			Initialize();
		}

		/// <summary>
		/// Sealed so every subclass goes through this stream handling and puts its work in
		/// InternalInitialize. With no stream set, the file is opened read-only while others may
		/// still read and write it, and SourceStream is cleared whether or not initialization
		/// succeeds.
		/// </summary>
		public sealed override void Initialize()
		{
			if (SourceStream == null)
			{
				try
				{
					using (Stream stream = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						SourceStream = stream;
						try
						{
							InternalInitialize();
						}
						catch (Exception ex)
						{
							Log.Logger.TraceError(@"Initialize failed for file: " + FullName, ex);
							throw;
						}
						return;
					}
				}
				catch (Exception ex)
				{
					Log.Logger.TraceError(@"Initialize failed for file: " + FullName, ex);
					throw;
				}
				finally
				{
					SourceStream = null;
				}
			}

			// Reached only when SourceStream was already set on entry, so the existing stream is
			// used and is not closed here.
			try
			{
				InternalInitialize();
			}
			catch (Exception ex)
			{
				Log.Logger.TraceError(@"Initialize failed for file: " + FullName, ex);
				throw;
			}
		}

        public void Initialize(Stream sourceStream)
        {
            try
            {
                SourceStream = sourceStream;

                InternalInitialize();
            }
            finally
            {
                SourceStream = null;
            }
        }

		protected virtual void InternalInitialize()
		{
			// Runs LibraryItem.Initialize, which requires Name and fills unset dates, before Path
			// is checked and the hash and thumbnail are computed from SourceStream.
			base.Initialize();

			Log.Logger.Require(!string.IsNullOrEmpty(Path), "Path must be set.");

			InitializeHashCode();
			InitThumbnail(true);
		}

		private void InitializeHashCode()
		{
			HashCode = Extensions.CalcHashCode(SourceStream);
		}

		/// <summary>
		/// Does nothing when a thumbnail already exists. Otherwise it uses SourceStream if set, or
		/// opens FullName for the duration of CreateThumbnail.
		/// </summary>
		public virtual void InitThumbnail(bool loadDcImage = true)
		{
			if (Thumbnail == null)
			{
				if (SourceStream == null)
				{
					try
					{
						using (var stream = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						{
							SourceStream = stream;
							CreateThumbnail(loadDcImage);
						}
					}
					finally
					{
						SourceStream = null;
					}
				}
				else
				{
					CreateThumbnail(loadDcImage);
				}
			}
		}

        /// <summary>
        /// Re-encodes at falling quality until the JPEG is under 6000 bytes: 85 first, then 80, 75
        /// and so on, with each pass replacing Thumbnail. The image is encoded at its own size;
        /// this method does not scale it.
        /// </summary>
        protected void CreateThumbnail(BitmapImage image)
        {
			int quality = THUMBNAIL_QUALITY;

			do
			{
                using (var stream = new MemoryStream())
                {
                    var encoder = new JpegBitmapEncoder();
                    encoder.QualityLevel = quality;
                    encoder.Frames.Add(BitmapFrame.Create(image));
                    encoder.Save(stream);
                    Thumbnail = stream.ToArray();
                }
                quality = quality - 5;
			} while (Thumbnail.Length >= 6000);
        }
		#endregion

		#region ISaveSequenceItem
		protected override void InternalPerformSave()
		{
			base.InternalPerformSave();

			SaveFile();
		}
		#endregion

        #region Public Methods
		/// <summary>
		/// DateModified is reset to default so that Reinitialize, through InitDates, stamps it with
		/// the current time. IsFileDirty is cleared only after Reinitialize returns, so a failure
		/// there leaves the file marked dirty.
		/// </summary>
		public void SaveFile()
		{
			if (IsFileDirty)
			{
				InternalSaveFile();

				DateModified = default(DateTime);

				Reinitialize();

				IsFileDirty = false;
			}
		}

		/// <summary>
		/// Tries quality 85 first and keeps that result if it is 8000 bytes or fewer. Otherwise it
		/// encodes once more at quality 50 and returns that result whatever its size.
		/// </summary>
		protected static byte[] SerializeThumbnail(System.Drawing.Image thumbnail)
		{
			using (var ms = new MemoryStream())
			{
				var ici = GetEncoder(ImageFormat.Jpeg);
				var qualityEncoder = System.Drawing.Imaging.Encoder.Quality;
				using (var ep = new EncoderParameters(1))
				{
					ep.Param[0] = new EncoderParameter(qualityEncoder, (long)THUMBNAIL_QUALITY);
					thumbnail.Save(ms, ici, ep);
				}
				var byteArray = ms.ToArray();
				if (byteArray.Length <= 8000)
					return byteArray;

				//NOTE:  If we are here then the thumbnail jpg is > 8000 bytes.  Let's try using a lesser quality.
				using (var ms2 = new MemoryStream())
				{
					using (var ep2 = new EncoderParameters(1))
					{
						ep2.Param[0] = new EncoderParameter(qualityEncoder, 50L);
						thumbnail.Save(ms2, ici, ep2);
					}
					return ms2.ToArray();
				}
			}
		}
		
		#endregion

        protected System.Drawing.Image GetThumbnailImage(System.Drawing.Image image)
        {
			int width = image.Width;
			int height = image.Height;

			// The longer side becomes 120 pixels and the other side keeps the aspect ratio,
			// truncated: 640 by 480 gives 120 by 90, and 480 by 640 gives 90 by 120. Smaller
			// images are scaled up the same way.
			if (width >= height)
			{
				float ratio = (float)width / (float)height;
				width = THUMBNAIL_WIDTH;
				height = (int)(width / ratio);
			}
			else
			{
				float ratio = (float)height / (float)width;
				height = THUMBNAIL_WIDTH;
				width = (int)(height / ratio);
			}

			var thumbnail = image.GetThumbnailImage(width, height, () => { return false; }, IntPtr.Zero);

			return thumbnail;
		}

		private static ImageCodecInfo GetEncoder(ImageFormat format)
		{
			ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
			foreach (ImageCodecInfo codec in codecs)
			{
				if (codec.FormatID == format.Guid)
				{
					return codec;
				}
			}
			return null;
		}
    }
}
