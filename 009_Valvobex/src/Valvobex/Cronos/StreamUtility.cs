using System;
using System.ComponentModel;
using System.IO;

namespace Valvobex.Cronos
{
    /// <summary>
    /// Extension helpers for copying one stream into another, synchronously or with the Begin/End
    /// async pattern, and for getting a stream whose length can be read.
    /// </summary>
    public static class StreamUtility
    {
        private const int BUFFER_SIZE = 8 * 1024;

        public static void WriteTo(this Stream stream, Stream destination)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (destination == null)
                throw new ArgumentNullException("destination");
            // A MemoryStream writes its whole buffer in one call, ignoring its current position;
            // other streams are copied from their current position.
            if (stream is MemoryStream)
            {
                ((MemoryStream)stream).WriteTo(destination);
            }
            else
            {
                CopyStreamToStream(stream, destination, BUFFER_SIZE);
            }
        }

        /// <summary>
        /// Throws NullReferenceException rather than ArgumentNullException when destination is
        /// null, because BaseStream is read before the null check.
        /// </summary>
        public static void WriteTo(this Stream stream, BinaryWriter destination)
        {
            WriteTo(stream, destination.BaseStream);
        }


        /// <summary>
        /// Starts the copy and returns at once. Completion, success or the first exception is
        /// reported through completed, which may be null.
        /// </summary>
        public static void CopyStreamToStream(Stream source, Stream destination, Action<Stream, Stream, Exception> completed)
        {
            // A single buffer is shared by every read and write; this works because the next read
            // starts only after the previous write has ended.
            byte[] buffer = new byte[4 * 1024];

            //
            // 1) This is the basic async model, we will call ReadAsync, Write
            // the content of buffer into our destination stream, and then we 
            // repeat the process until there is no more content to read.
            //

            var asyncOp = AsyncOperationManager.CreateOperation(null);

            // We call out Completed callback on the correct synchronization context
            Action<Exception> done = e =>
            {
                if (completed != null)
                    asyncOp.Post(c => completed(source, destination, e), null);
            };

            // Assigned null first so the lambda can refer to itself when it queues the next read.
            AsyncCallback rc = null;
            rc = readResult =>
            {
                try
                {
                    int read = source.EndRead(readResult);

                    // A read of zero bytes marks the end of the source; a fault in either step
                    // stops the loop after one report.
                    if (read > 0)
                    {
                        destination.BeginWrite(buffer, 0, read, writeResult =>
                        {
                            try
                            {
                                destination.EndWrite(writeResult);

                                // Read the next block
                                source.BeginRead(buffer, 0, buffer.Length, rc, null);
                            }
                            catch (Exception ex)
                            {
                                done(ex);
                            }
                        }, null);
                    }
                    else
                    {
                        // The call to EndRead returned 0, we have no more content
                        // and can call it a day.
                        done(null);
                    }
                }
                catch (Exception ex)
                {
                    done(ex);
                }
            };
            source.BeginRead(buffer, 0, buffer.Length, rc, null);
        }

        /// <summary>
        /// Blocking copy from the source's current position until Read returns 0. chunkSize must be
        /// positive, or the buffer allocation or Read throws.
        /// </summary>
        public static void CopyStreamToStream(Stream source, Stream destination, int chunkSize)
        {
            byte[] buffer = new byte[chunkSize];
            int bytesRead = source.Read(buffer, 0, chunkSize);
            while (bytesRead > 0)
            {
                destination.Write(buffer, 0, bytesRead);
                bytesRead = source.Read(buffer, 0, chunkSize);
            }
        }


        /// <summary>
        /// True only for a seekable stream that reports a non-zero length. A stream that throws on
        /// Length, or an empty seekable stream, gives false.
        /// </summary>
        public static bool StreamHasMinimumCapacity(Stream input)
        {

            bool hasLength = false;
            try
            {
                // Length throws on non-seekable or disposed streams; such streams are treated as
                // having no length.
                hasLength = input.Length != 0;
            }
            catch (NotSupportedException) { }
            catch (ObjectDisposedException) { }
            
            return input.CanSeek && hasLength;
            
        }

        /// <summary>
        /// copies input to a MemoryStream if the original cannot seek or length cannot be checked
        /// </summary>
        /// <param name="input">stream to check</param>
        /// <returns>a stream that is garanteed copy friendly</returns>
        public static Stream CreateStreamWithMinimumCapacityIfNeeded(Stream input)
        {
            // An empty seekable stream also takes this branch and yields an empty MemoryStream.
            if (!StreamUtility.StreamHasMinimumCapacity(input))
            {
                // Position is read and restored only where the input can seek.
                long startingPosition = input.CanSeek ? input.Position : 0;
                try
                {
                    System.IO.MemoryStream copyBuffer = new System.IO.MemoryStream();
                    byte[] buffer = new byte[BUFFER_SIZE];
                    int bytesRead = input.Read(buffer, 0, buffer.Length);
                    while (bytesRead > 0)
                    {
                        copyBuffer.Write(buffer, 0, bytesRead);
                        bytesRead = input.Read(buffer, 0, buffer.Length);
                    }
                    // The copy is returned rewound, ready to be read.
                    copyBuffer.Position = 0;
                    return copyBuffer;
                }
                finally
                {
                    // Restores the input's position even when the copy fails, so the caller's
                    // stream is left where it was.
                    if (input.CanSeek)
                    {
                        input.Position = startingPosition;
                    }
                }
            }
            else
            {
                return input;
            }
        }

    }
}
