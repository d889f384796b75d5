/*
 * Extension methods that fill IImageFileInfo metadata, either by copying all six fields from
 * another instance or by reading a file on disk.
 */
using System;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using System.IO;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Extensions
{
    public static class IImageFileInfoExtensions
    {
        public static void CopyFileInfoTo(this IImageFileInfo source, IImageFileInfo target)
        {
            target.DateTime = source.DateTime;
            target.FileName = source.FileName;
            target.ImageDate = source.ImageDate;
            target.Path = source.Path;
            target.Time = source.Time;
            target.Title = source.Title;
        }

        public static void ApplyFileInfoFromFile(this IImageFileInfo info, string filePath)
        {
            // A missing file leaves every field of info untouched.
            if (!File.Exists(filePath)) return;
            var fi = new FileInfo(filePath);
            // The three date fields are replaced only when the file's creation time is earlier
            // than the current DateTime, so the earlier of the two is kept. Name, path and title
            // are always overwritten.
            if (fi.CreationTime < info.DateTime)
            {
                info.DateTime = fi.CreationTime;
                info.ImageDate = fi.CreationTime.ToShortDateString();
                info.Time = fi.CreationTime.ToShortTimeString();
            }
            info.FileName = fi.Name;
            info.Path = fi.Directory.FullName;
            info.Title = ProxyFileHelpers.GetTitleFromFilePath(filePath, true);
        }
    }
}
