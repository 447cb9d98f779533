/*
 * Gathers the paths of a game's crash reports and per-player settings files, and turns absolute
 * paths into shorter names for the archive. Get first scans the crash_reports folder under local
 * application data. It then appends what GetUserSpecificFiles finds under Documents.
 * GetRelativePath strips whichever of the two root folders a path starts with. The folder names
 * and patterns are fixed per instance, so no state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ReportCodBug.Filelists
{
    sealed class IW9_FileList : IFileList
    {
        private static readonly string PROJECT_DEFAULT_FOLDER = "Call of Duty";

        public override string GameDataPath { get; }
            = Path.Combine(DOCUMENT_PATH, PROJECT_DEFAULT_FOLDER);

        public override string CrashReportPath { get; }
            = Path.Combine(APPDATA_PATH, "Priletia", PROJECT_DEFAULT_FOLDER);

        private readonly string sentDirectory = "uploaded";
        private readonly string gpuDirectory = "gpu";
        private readonly string crashReportDirectory = "crash_reports";
        private readonly string playerDirectoryPrefix = "players";
        private readonly Regex configFilenameFormat = new Regex("^config.*\\.cfg$", RegexOptions.Compiled);
        private readonly Regex settingFilenameFormatIW9 = new Regex("^settings\\..*$", RegexOptions.Compiled);
        private readonly Regex optionFilenameFormat = new Regex("^options\\..*$", RegexOptions.Compiled);

        internal IW9_FileList()
        {

        }

        private List<string> GetUserSpecificFiles()
        {
            List<string> files = new List<string>();
            // The search pattern has no wildcards, so only a top-level folder named exactly Call
            // of Duty matches.
            foreach (string projectFolder in Directory.GetDirectories(DOCUMENT_PATH, PROJECT_DEFAULT_FOLDER))
            {
                foreach (string userFolder in Directory.GetDirectories(projectFolder))
                {
                    var directoryInfo = new DirectoryInfo(userFolder);
                    // The prefix test is case-sensitive, so a folder named players2 qualifies but
                    // one named Players does not.
                    if (directoryInfo.Name.StartsWith(playerDirectoryPrefix))
                    {
                        // Searches every depth below the player folder. A file is kept when its
                        // name alone matches any one of the three patterns, e.g. config.cfg,
                        // settings.x or options.y.
                        foreach (string filePath in Directory.GetFiles(userFolder, "*", SearchOption.AllDirectories))
                        {
                            var fileName = Path.GetFileName(filePath);
                            if(configFilenameFormat.IsMatch(fileName) || settingFilenameFormatIW9.IsMatch(fileName) || optionFilenameFormat.IsMatch(fileName))
                            {
                                files.Add(filePath);
                            }
                        }
                    }
                }
            }

            return files;
        }

        public override string[] Get()
        {
            List<string> files = new List<string>();

            string priletiaPath = Path.Combine(APPDATA_PATH, "Priletia");

            if (Directory.Exists(priletiaPath))
            {
                foreach (string projectFolder in Directory.GetDirectories(priletiaPath, PROJECT_DEFAULT_FOLDER))
                {
                    string crashReportDirPath = Path.Combine(projectFolder, crashReportDirectory);
                    if (Directory.Exists(crashReportDirPath))
                    {
                        // The crash report folder itself is listed as a directory entry, ahead of
                        // any of its files.
                        files.Add(crashReportDirPath);
                        foreach (string subDir in Directory.GetDirectories(crashReportDirPath))
                        {
                            var directoryInfo = new DirectoryInfo(subDir);
                            // Only files lying directly in subfolders whose names begin with
                            // uploaded or gpu are added; deeper levels are not searched.
                            if(directoryInfo.Name.StartsWith(sentDirectory) || directoryInfo.Name.StartsWith(gpuDirectory))
                            {
                                foreach (string filePath in Directory.GetFiles(subDir))
                                {
                                    files.Add(filePath);
                                }
                            }
                        }
                    }
                }
            }

            // Per-player files always follow all crash report entries, and are gathered even when
            // no crash folder exists.
            files.AddRange(GetUserSpecificFiles());

            return files.ToArray();
        }

        public override string GetRelativePath(string path)
        {
            // GameDataPath is tested first. For example, a path ending in Call of
            // Duty\players\options.4 becomes players\options.4, and the +1 also drops the
            // separator. A path equal to the root itself asks Remove for more characters than
            // exist, so it throws.
            if (path.StartsWith(GameDataPath))
            {
                return path.Remove(0, GameDataPath.Length + 1);
            }

            if (path.StartsWith(CrashReportPath))
            {
                return path.Remove(0, CrashReportPath.Length + 1);
            }

            // A path under neither root keeps only its file name, so two such files with the same
            // name map to the same string.
            return Path.GetFileName(path);
        }
    }
}
