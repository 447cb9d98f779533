/*
 * Declares where a game's data and crash reports live, and how to list them and shorten their
 * paths, using the current user's local application data and Documents folders.
 */
using System;

namespace ReportCodBug.Filelists
{
    abstract class IFileList
    {
        protected static readonly string APPDATA_PATH
            = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        protected static readonly string DOCUMENT_PATH
            = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Every caller shares this single instance, which is always an IW9_FileList.
        /// </summary>
        public static IFileList Instance { get; }
            = new IW9_FileList();

        public abstract string GameDataPath { get; }
        public abstract string CrashReportPath { get; }

        public abstract string[] Get();
        public abstract string GetRelativePath(string path);
    }
}
