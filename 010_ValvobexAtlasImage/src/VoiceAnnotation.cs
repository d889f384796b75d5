using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using VALVOBEX=Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The object that manages a voice annotation related to a thermal image. 
    /// The data is read from the thermal image. 
    /// Not all IR cameras supports storing audio annotation in the images.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class VoiceAnnotation
    {
		private readonly IrsdkWrapper _irsdk;

        /// <summary>
        /// Gets the voice annotation data as a byte array.
        /// </summary>
        /// <value>
        /// The byte value array.
        /// </value>
        public byte[] Data
        {
            get
            {
                // Null is returned when there are no annotations or no data, never an empty array.
                if (_annotations != null && _annotations.SoundAnnotationDataLength > 0)
                {
                    var length = _annotations.SoundAnnotationDataLength;
                    var data = new byte[length];
                    // The data is copied out of unmanaged memory, so the array stays valid
                    // whatever happens to the frame.
                    Marshal.Copy(_annotations.SoundAnnotationData, data, 0, length);
                    
                    return data;
                }

                return null;
            }
            
        }

        /// <summary>
        /// Gets the voice annotations as a stream.
        /// </summary>
        /// <value>
        /// The annotations stream.
        /// </value>
        public Stream Stream
        {
            get
            {
                if(_annotations!=null && _annotations.SoundAnnotationDataLength > 0)
                {
                    var length = _annotations.SoundAnnotationDataLength;
                    var data = new byte[length];
                    Marshal.Copy(_annotations.SoundAnnotationData, data, 0, length);

                    // A new stream over its own copy is made on each read, and the caller disposes
                    // it.
                    return new MemoryStream(data);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the format of the voice annotation.
        /// </summary>
        /// <value>
        /// The voice annotation format.
        /// </value>
        public VoiceAnnotationFormat SoundFormat
        {
            get
            {
                // Throws NullReferenceException when the frame has no annotations, and
                // ArgumentOutOfRangeException for an unknown format.
                switch (_annotations.SoundAnnotationFormat)
                {
                    case VALVOBEX.SoundFormat.None:
                        return VoiceAnnotationFormat.None;
                    case VALVOBEX.SoundFormat.Mpeg:
                        return VoiceAnnotationFormat.Mp3;
                    case VALVOBEX.SoundFormat.Pcm:
                        return VoiceAnnotationFormat.Wav;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        internal VoiceAnnotation(IrsdkWrapper image)
        {
            _irsdk = image;
        }

        /// <summary>
        /// Read from the frame on each access, so it follows frame changes.
        /// </summary>
        private VALVOBEX.IAnnotations _annotations
        {
            get
            {
                return _irsdk.Frame as VALVOBEX.IAnnotations;
            }
        }
    }
}
