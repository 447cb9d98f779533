/*
 * Checks the parser, language lookup, mapper, process handler, file collector and newest-file
 * filter directly; each fact builds its own inputs.
 */
using ReportCodBug.Collector;
using ReportCodBug.Filter;
using ReportCodBug.Mapper;
using ReportCodBug.ProcessHandling;
using ReportCodBug.Properties;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace ReportCodBug.Tests
{
    // The rules that the jobs rest on.
    public class RuleTests
    {
        [Fact]
        public void ArgsParserReadsValuesJoinedFlagsAndLongArgs()
        {
            // -xl expands to -x and -l, and the following 2 goes to -l, so -x has no value.
            var args = new ArgsParser("-xl", "2", "--long", "-v");

            Assert.True(args.HasArg('x'));
            Assert.Null(args.GetArgValue('x'));
            Assert.Equal("2", args.GetArgValue('l'));
            Assert.True(args.HasArg("long"));
            // The two-name form is true when either name is present, here --long.
            Assert.True(args.HasArg('q', "long"));
            Assert.Null(args.GetArgValue('q'));
            Assert.Equal("none", args.GetArgValueOrDefault('q', "none"));
            // GetAllArgs lists the expanded flag names without their values.
            Assert.Equal(new[] { "-x", "-l", "--long", "-v" }, args.GetAllArgs());
        }

        [Fact]
        public void ArgsParserMapsAndIgnoresArgs()
        {
            var args = new ArgsParser("-l", "3", "-n", "1", "--long");

            // m is absent and takes l's value 3; n is already given and keeps its own 1; a missing
            // base adds nothing.
            args.Map('l', 'm', 'n');
            args.Map("long", "other");
            args.Map("missing", "never");
            Assert.Equal("3", args.GetArgValue('m'));
            Assert.Equal("1", args.GetArgValue('n'));
            Assert.True(args.HasArg("other"));
            Assert.False(args.HasArg("never"));

            // Ignoring removes both names, so the listing keeps the remaining original -n followed
            // by the mapped -m and --other.
            args.IgnoreArg('l', "long");
            Assert.False(args.HasArg('l', "long"));
            Assert.Equal(new[] { "-n", "-m", "--other" }, args.GetAllArgs());
        }

        /// <summary>
        /// es-MX has strings of its own; zh-TW has none under its own name and takes ZH-CHT; sv-SE
        /// finds none up its chain and gets EN.
        /// </summary>
        [Theory]
        [InlineData("es-MX", "ES-MX")]
        [InlineData("zh-TW", "ZH-CHT")]
        [InlineData("sv-SE", "EN")]
        public void LanguageIsTheCultureOrItsNearestParentWithStrings(string culture, string language)
        {
            // The culture is restored in finally so that later code on this thread keeps its own.
            var previous = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Assert.Equal(Resources.ResourceManager.GetString(language + ".Success.Descr"), LanguageManager.Get("Success", "Descr"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void StringToIntMapperFallsBackToTheDefault()
        {
            var mapper = new StringToIntMapper();

            // GetOrDefault gives the default for null, while Get throws FormatException on text
            // that is not a number.
            Assert.Equal(3, mapper.GetOrDefault("3", -1));
            Assert.Equal(-1, mapper.GetOrDefault(null, -1));
            Assert.Throws<FormatException>(() => mapper.Get("three"));
        }

        [Fact]
        public void ProcessHandlerKillsAProcessThatOutlivesTheTimeout()
        {
            var handler = new ProcessHandler();

            // true exits with 0 at once; sleep 30 outlives the 100 ms wait, so Wait returns null
            // and, by default, kills the process.
            Assert.Equal(0, handler.StartAndWait("true", null, 5000));
            var process = handler.Start("sleep", "30");
            Assert.Null(handler.Wait(process, 100));
            Assert.True(process.HasExited);
        }

        private static string TempFolder()
        {
            // A GUID in the name gives each fact its own folder.
            var folder = Path.Combine(Path.GetTempPath(), "ReportCodBug.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void FileCollectorKeepsExistingFilesUnderTheSizeCap()
        {
            var folder = TempFolder();
            var small = Path.Combine(folder, "small.txt");
            var big = Path.Combine(folder, "big.txt");
            File.WriteAllText(small, "1234");
            File.WriteAllText(big, "12345");
            var progress = 0;

            // With a 4-byte cap, the 4-byte small.txt stays while the 5-byte big.txt and the
            // nonexistent file drop out; the result holds small.txt twice, and the last Current
            // reported is 4.
            var collected = new FileCollector(4, (sender, e) => progress = ((ProgressEventArgs)e).Current)
                .Collect(folder, big, small, Path.Combine(folder, "missing.txt"));

            Assert.Equal(new[] { small, small }, collected);
            Assert.Equal(4, progress);
            // Without a cap, both files pass in the order given.
            Assert.Equal(new[] { big, small }, new FileCollector().Collect(big, small));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MostRecentFileFilterKeepsTheNewestMatchingFiles()
        {
            var folder = TempFolder();
            var older = Path.Combine(folder, "older.zip");
            var newer = Path.Combine(folder, "newer.zip");
            var text = Path.Combine(folder, "report.txt");
            // outside.zip is never written; as a path outside the folder it passes both filters.
            var outside = Path.Combine(Path.GetTempPath(), "outside.zip");
            foreach (var file in new[] { older, newer, text })
            {
                File.WriteAllText(file, file);
            }
            File.SetLastWriteTime(older, new DateTime(2020, 1, 1));
            var files = new[] { older, newer, text, outside };

            // Filter drops the older .zip and Exclude drops the newer; report.txt passes both.
            Assert.Equal(new[] { newer, text, outside }, new MostRecentFileFilter(folder, ".zip").Filter(files));
            Assert.Equal(new[] { older, text, outside }, new MostRecentFileFilter(folder, ".zip").Exclude(files));
            // With a count of 0, every file in the folder goes, report.txt included, and only the
            // outside path is left.
            Assert.Equal(new[] { outside }, new MostRecentFileFilter(folder, 0).Filter(files));
            Directory.Delete(folder, true);
        }
    }
}
