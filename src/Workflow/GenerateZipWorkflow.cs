/*
 * Builds the support archive. It launches dxdiag to write a system report beside the target zip.
 * While that runs, it collects the game files, trims crash report zips when a limit is set, and
 * maps each file to a name inside the archive. It then waits for dxdiag, adds the report if one
 * was written, zips everything to path, and deletes the temporary report.
 */
using ReportCodBug.Collector;
using ReportCodBug.Filelists;
using ReportCodBug.Filter;
using ReportCodBug.Mapper;
using ReportCodBug.ProcessHandling;
using ReportCodBug.Zipping;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ReportCodBug.Workflow
{
    public sealed class GenerateZipWorkflow : IWorkflow
    {
        private readonly MainForm rootWindow;
        private readonly string path;
        private readonly IProcessHandler processHandler;
        private readonly int crashDumpLimit;
        private readonly EventHandler[] updateCallbacks;

        private readonly string dxdiagPath = "";

        public GenerateZipWorkflow(MainForm rootWindow, string path, IProcessHandler processHandler, int crashDumpLimit, params EventHandler[] updateCallbacks)
        {
            this.rootWindow = rootWindow;
            this.path = path;
            this.processHandler = processHandler;
            this.crashDumpLimit = crashDumpLimit;
            this.updateCallbacks = updateCallbacks;

            // The report goes in the zip's own folder, so a target of out\bug.zip gives
            // out\dxdiag.txt.
            dxdiagPath = Path.Combine(Path.GetDirectoryName(path), "dxdiag.txt");
        }

        public void Run()
        {
            var argsFormatter = new CommandArgsFormatter();
            argsFormatter.Add("dontskip", '/');
            argsFormatter.Add("whql", "off", '/', ':');
            argsFormatter.AddIf("64bit", OSVersion.IsWindows7(), '/');

            // The report path is wrapped in quotes only on Windows 10 or later; older systems get
            // it bare.
            argsFormatter.Add("t", OSVersion.IsWindows10OrGreater() ? ("\"" + dxdiagPath + "\"") : dxdiagPath, '/', ' ');

            Process dxdiag = processHandler.Start("dxdiag", argsFormatter.Get(), false);

            ICollector collector = new FileCollector(5L * FileSize.MB);
            IZipper zipper = new Zipper(rootWindow, updateCallbacks);

            List<string> files = collector.Collect(IFileList.Instance.Get());

            // A negative limit skips trimming. Otherwise the limit, the crash report root and the
            // .zip extension are passed to MostRecentFileFilter.
            if (crashDumpLimit >= 0)
            {
                IFilter<string> filter = new MostRecentFileFilter(IFileList.Instance.CrashReportPath, crashDumpLimit, ".zip");
                files = filter.Filter(files).ToList();
            }

            IListMapper<string, string> archiveMapper = new ArchivePathMapper();
            var mappedFiles = archiveMapper.Get(files);

            // Waits at most 45000 ms, and only when Start returned a process.
            if(dxdiag != null)
            {
                processHandler.Wait(dxdiag, 45 * 1000, true);
            }
            
            // The report is added only if dxdiag actually wrote it, for example before the wait
            // ran out.
            if (File.Exists(dxdiagPath))
            {
                mappedFiles.Add(dxdiagPath, "dxdiag.txt");
            }

            zipper.Zip(mappedFiles, path);


            // Removed after Zip returns, so that only the archive keeps the report.
            if(File.Exists(dxdiagPath))
            {
                File.Delete(dxdiagPath);
            }
        }
    }
}
