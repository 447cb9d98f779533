using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ReportCodBug.Zipping
{
    public sealed class Zipper : IZipper, IObservable
    {
        public event EventHandler Observable;

        // rootWindow is handed on by GenerateZipWorkflow; the progress reaches the window through updateCallbacks
        public Zipper(MainForm rootWindow, params EventHandler[] updateCallbacks)
        {
            foreach (var handler in updateCallbacks)
            {
                this.Observable += handler;
            }
        }

        // fileList: file on disk => path inside the zip
        public void Zip(Dictionary<string, string> fileList, string zipPath)
        {
            // the save dialog has already asked to replace an existing file
            File.Delete(zipPath);

            // Reporting 0 of n first resets the bar before the first file.
            Notify(new ProgressEventArgs(0, fileList.Count));

            var progress = 0;
            // Create mode needs a new file, which is why the old zip is deleted first.
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in fileList)
                {
                    // A source file that cannot be read throws out of Zip.
                    archive.CreateEntryFromFile(file.Key, file.Value);

                    // The count is incremented before notifying, so the last event reads n of n.
                    Notify(new ProgressEventArgs(++progress, fileList.Count));
                }
            }
        }

        // events
        public void Notify(EventArgs args)
        {
            // With no handlers attached, nothing is raised.
            this.Observable?.Invoke(this, args);
        }
    }
}
