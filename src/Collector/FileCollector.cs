/*
 * Turns source paths into a flat list of file paths, optionally dropping files over maxFileSize
 * bytes, and reports progress to handlers attached through either constructor. Collect handles
 * sources in order: a directory adds its top-level files, a file adds itself, and a path that is
 * neither is skipped. A ProgressEventArgs goes out through Notify before the first source and
 * after each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReportCodBug.Collector
{
    public sealed class FileCollector : ICollector, IObservable
    {
        #region public
        // events
        public event EventHandler Observable;

        // ctor
        public FileCollector(params EventHandler[] eventHandlers)
        {
            foreach (var handler in eventHandlers)
            {
                this.Observable += handler;
            }
        }
        public FileCollector(long? maxFileSize, params EventHandler[] eventHandlers) : this(eventHandlers)
        {
            this.maxFileSize = maxFileSize;
        }

        // fix(ReportCodBug): #32 return type, param
        public List<string> Collect(params string[] SourcePaths)
        {
            var result = new List<string>();

            // Sent first with zero done, so listeners see the total even when SourcePaths is empty
            // and nothing else follows.
            Notify(new ProgressEventArgs(0, SourcePaths.Length));

            var progress = 0;
            foreach(var sourcePath in SourcePaths)
            {
                // feat(ReportCodBug): #23 search file to add to zip
                if (Directory.Exists(sourcePath) || File.Exists(sourcePath))
                {
                    if ((File.GetAttributes(sourcePath) & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        result.AddRange(
                             // fix(ReportCodBug): #33 filter by size
                             Directory
                            .GetFiles(sourcePath)
                            .Where((f) =>
                            {
                                // Null means no size limit; otherwise the bound is inclusive, so
                                // with a limit of 1024 a 1024-byte file is kept and a 1025-byte
                                // one is dropped.
                                if (this.maxFileSize != null){
                                    var fileSize = new FileInfo(f).Length;

                                    return fileSize <= this.maxFileSize;
                                }

                                return true;
                            })
                        );
                            
                    }
                    else 
                    {
                        // fix(ReportCodBug): #33 filter by size
                        if(this.maxFileSize != null)
                        {
                            var fileSize = new FileInfo(sourcePath).Length;

                            if (fileSize <= this.maxFileSize)
                            {
                                result.Add(sourcePath);
                            }
                        }
                        else 
                        {
                            result.Add(sourcePath);
                        }
                    }
                }

                // Counted for every source, missing ones included, so with three sources the last
                // event reports 3 of 3.
                Notify(new ProgressEventArgs(++progress, SourcePaths.Length));
            }

            return result;
        }

        // events
        public void Notify(EventArgs args)
        {
            this.Observable?.Invoke(this, args);
        }
        #endregion

        public long? maxFileSize = null;
    }
}
