/*
 * Runs the whole report flow. The constructor reads the l command-line argument as a crash dump
 * limit and gives one shared process handler to the zip workflow. Run builds the archive, shows a
 * success dialog naming the file and its folder, asks the main window to close, and finally opens
 * that folder in Explorer.
 */
using ReportCodBug.Mapper;
using ReportCodBug.ProcessHandling;
using System;
using System.IO;

namespace ReportCodBug.Workflow
{
    public sealed class ReportCodBugWorkflow : IWorkflow
    {
        private readonly MainForm rootWindow;
        private readonly string path;
        private readonly IProcessHandler processHandler;
        private readonly IWorkflow zipWorkflow;

        public ReportCodBugWorkflow(MainForm rootWindow, string path, params EventHandler[] updateCallbacks)
        {
            this.rootWindow = rootWindow;
            this.path = path;
            IMapperWithDefault<string, int> sizeMapper = new StringToIntMapper();
            // When the argument yields no int, -1 is used, and GenerateZipWorkflow treats that as
            // no limit.
            int crashDumpLimit = sizeMapper.GetOrDefault(Program.Args.GetArgValue('l'), -1);


            processHandler = new ProcessHandler(updateCallbacks);

            zipWorkflow = new GenerateZipWorkflow(rootWindow, path, processHandler, crashDumpLimit, updateCallbacks);
        }

        public void Run()
        {
            zipWorkflow.Run();

            string resultInfo = string.Format(LanguageManager.Get("Success", "Descr"), Path.GetFileName(path), Path.GetDirectoryName(path));

            OKDialogForm.Create(rootWindow, LanguageManager.Get("Success", "Title"), resultInfo, null);

            rootWindow.RequestClose();

            processHandler.Start("explorer.exe", Path.GetDirectoryName(path), false);
        }
    }
}
