/*
 * Holds one recorded file change whose data is kept as Base64 text pages, the form in which it is
 * stored in document variables. SetDataBytes splits raw bytes into pages and GetDataBytes joins
 * them back; the pages are left out of the JSON so they can be stored apart from the rest of the
 * merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.Containers
{
    public class FileMerge
    {
        private List<string> dataPages = new List<string>();

        public string Id { get; set; }

        public DateTime DateTime { get; set; }

        public FileMergeType MergeType { get; set; }

        public FileState FileState { get; set; }

        public bool IsDataPresent { get; set; }

        public int MergeStartAddress { get; set; }

        /// <summary>
        /// Set by SetDataBytes to the total byte count before encoding.
        /// </summary>
        public int DataLength { get; set; }

        [JsonIgnore]
        public List<string> DataPages
        {
            get
            {
                return dataPages;
            }
        }

        public byte[] GetDataBytes()
        {
            List<byte> result = new List<byte>();

            foreach (var data in DataPages)
            {
                var bytes = Convert.FromBase64String(data);
                result.AddRange(bytes);
            }

            return result.ToArray();
        }

        public void SetDataBytes(byte[] bytes)
        {
            // Each page encodes at most 40960 bytes; an empty array gives no pages.
            const int chunkSize = 40960;

            DataLength = bytes.Length;
            DataPages.Clear();

            for (int i = 0; i < bytes.Length; i += chunkSize)
            {
                // Full chunks take chunkSize bytes and the last takes the rest: for 100000 bytes
                // the pages hold 40960, 40960 and 100000 - 2*40960 = 18160 bytes, and that short
                // page ends the loop.
                var i1 = i + chunkSize < bytes.Length ? chunkSize : bytes.Length - DataPages.Count * chunkSize;

                if (i1 == 0)
                {
                    return;
                }

                var data = Convert.ToBase64String(bytes, i, i1);

                DataPages.Add(data);

                if (i1 < chunkSize)
                {
                    // this was the last chunk
                    break;
                }
            }
        }

    }
}
