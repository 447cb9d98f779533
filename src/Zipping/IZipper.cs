/*
 * Declares Zip over a path dictionary, the shape ArchivePathMapper builds, and a target path.
 */
using System.Collections.Generic;

namespace ReportCodBug.Zipping
{
    public interface IZipper
    {
        void Zip(Dictionary<string, string> fileList, string zipPath);
    }
}
