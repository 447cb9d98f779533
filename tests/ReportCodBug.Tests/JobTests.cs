/*
 * Builds a home folder with player files and crash reports once, then runs the whole program on
 * its own STA thread for each fact and drives its window from the test thread. Every control
 * access goes through Invoke on the form's UI thread, and WaitFor polls Application.OpenForms for
 * the windows the program opens. Generate checks the success dialog, the final progress value and
 * the zip's entry names, which the facts then compare with fixed lists.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ReportCodBug.Tests
{
    // Each job through Program.Main, as a user runs it; HOME is the test host's own (test.runsettings).
    public class JobTests
    {
        private static readonly string HOME = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private static readonly string CRASH_REPORTS = Path.Combine(HOME, ".local", "share", "Priletia", "Call of Duty", "crash_reports");
        private static readonly string OUTPUT = Path.Combine(HOME, "out");

        static JobTests()
        {
            // Guards the recursive delete below, which runs only when the folder name ends as
            // expected.
            Assert.EndsWith("ReportCodBug.Tests.home", HOME);
            if (Directory.Exists(HOME)) Directory.Delete(HOME, true);

            var players = Path.Combine(HOME, "Call of Duty", "players");
            Directory.CreateDirectory(players);
            File.WriteAllText(Path.Combine(players, "config.cfg"), "cfg");
            File.WriteAllText(Path.Combine(players, "settings.3.cst"), "settings");
            // Both this 6 MB file and notes.txt are absent from every expected zip listing.
            File.WriteAllBytes(Path.Combine(players, "options.3.cst"), new byte[6 * 1024 * 1024]);
            File.WriteAllText(Path.Combine(players, "notes.txt"), "notes");

            // The expected listings keep uploaded/a.txt but never other/b.txt.
            Directory.CreateDirectory(Path.Combine(CRASH_REPORTS, "uploaded"));
            Directory.CreateDirectory(Path.Combine(CRASH_REPORTS, "other"));
            File.WriteAllText(Path.Combine(CRASH_REPORTS, "old.zip"), "old");
            // Backdating old.zip makes new.zip the newest crash dump, which is the one kept under
            // -l 1.
            File.SetLastWriteTime(Path.Combine(CRASH_REPORTS, "old.zip"), new DateTime(2020, 1, 1));
            File.WriteAllText(Path.Combine(CRASH_REPORTS, "new.zip"), "new");
            File.WriteAllText(Path.Combine(CRASH_REPORTS, "uploaded", "a.txt"), "a");
            File.WriteAllText(Path.Combine(CRASH_REPORTS, "other", "b.txt"), "b");
            Directory.CreateDirectory(OUTPUT);

            // the stand-ins for dxdiag and explorer.exe
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent;
            // The loop above walks up from the test binaries to the first folder holding stubs;
            // prepending that folder with a colon puts it first in a Unix-style PATH lookup.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root.FullName, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        // starts the program on its own UI thread, hands its window to drive, and waits for the program to end
        private static void RunProgram(string[] args, CultureInfo culture, Action<MainForm> drive)
        {
            // Application.Run blocks until the window closes, so Main gets its own thread, and
            // WinForms needs that thread in the STA apartment.
            var program = new Thread(() =>
            {
                // LanguageManager reads CurrentUICulture on the thread that builds the form, so
                // the culture is set here before Main runs.
                Thread.CurrentThread.CurrentUICulture = culture;
                Program.Main(args);
            });
            program.SetApartmentState(ApartmentState.STA);
            program.Start();

            drive(WaitFor<MainForm>());

            // Main returns once the window has closed, so drive must close it; the 60 s limit
            // bounds a hang.
            Assert.True(program.Join(60 * 1000), "the program did not end");
        }

        private static T WaitFor<T>(Func<T> found) where T : class
        {
            // 600 polls 100 ms apart give up after about 60 s with a TimeoutException naming T.
            for (var i = 0; i < 600; i++)
            {
                var result = found();
                if (result != null) return result;
                Thread.Sleep(100);
            }
            throw new TimeoutException(typeof(T).Name);
        }

        private static T WaitFor<T>(Func<T, bool> match = null) where T : Form
        {
            return WaitFor(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f))));
        }

        private static T OnUI<T>(Control control, Func<T> func)
        {
            // Invoke runs func on the control's UI thread, blocks until it finishes and returns
            // its result as object.
            return (T)control.Invoke(func);
        }

        // presses OK on the dialog that the program shows, returns its title and text
        private static string[] CloseDialog()
        {
            var dialog = WaitFor<OKDialogForm>();
            return OnUI(dialog, () =>
            {
                // OKDialogForm holds exactly one Label, so Single finds the message; the title and
                // text are read before the click closes the dialog.
                var shown = new[] { dialog.Text, dialog.Controls.OfType<Label>().Single().Text };
                dialog.AcceptButton.PerformClick();
                return shown;
            });
        }

        private static string[] Generate(params string[] args)
        {
            var zipPath = Path.Combine(OUTPUT, "codbug.zip");
            var progress = 0;
            RunProgram(args, CultureInfo.InvariantCulture, form =>
            {
                // The 0 only gives OnUI a return type.
                OnUI(form, () => { form.pathBox.Text = zipPath; form.generateButton.PerformClick(); return 0; });

                var success = CloseDialog();
                // InvariantCulture has an empty Name, so LanguageManager goes straight to the EN
                // strings and English text can be asserted.
                Assert.Equal("Successfully generated codbug", success[0]);
                Assert.Contains("codbug.zip", success[1]);
                Assert.Contains(OUTPUT, success[1]);
                progress = OnUI(form, () => form.progressBar.Value);
            });

            // dxdiag.txt must appear only inside the zip, holding its report text, and not in the
            // output folder.
            Assert.False(File.Exists(Path.Combine(OUTPUT, "dxdiag.txt")));
            using (var zip = ZipFile.OpenRead(zipPath))
            {
                Assert.Contains("Operating System", new StreamReader(zip.GetEntry("dxdiag.txt").Open()).ReadToEnd());
                // The last progress Value must equal the entry count, six in the first fact.
                Assert.Equal(zip.Entries.Count, progress);
                return zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
            }
        }

        [Fact]
        public void GenerateZipsTheReportsAndPlayerFiles()
        {
            // Left out: other/b.txt, players/options.3.cst and players/notes.txt.
            Assert.Equal(new[] {
                "crash_reports/new.zip", "crash_reports/old.zip", "crash_reports/uploaded/a.txt",
                "dxdiag.txt", "players/config.cfg", "players/settings.3.cst" }, Generate());
        }

        [Fact]
        public void LimitKeepsTheNewestCrashDumps()
        {
            // With -l 1, old.zip drops out and new.zip stays; uploaded/a.txt is unaffected.
            Assert.Equal(new[] {
                "crash_reports/new.zip", "crash_reports/uploaded/a.txt",
                "dxdiag.txt", "players/config.cfg", "players/settings.3.cst" }, Generate("-l", "1"));
        }

        [Fact]
        public void FailureShowsTheErrorAndLetsTheUserTryAgain()
        {
            RunProgram(new string[0], CultureInfo.InvariantCulture, form =>
            {
                // The missing parent folder makes the run fail, so the error dialog appears
                // instead of the success one.
                OnUI(form, () => { form.pathBox.Text = Path.Combine(HOME, "missing", "codbug.zip"); form.generateButton.PerformClick(); return 0; });

                var error = CloseDialog();
                Assert.Equal("Error", error[0]);
                Assert.Contains(Path.Combine(HOME, "missing"), error[1]);
                Assert.Contains(Path.Combine(HOME, ".local", "share", "Priletia", "Call of Duty"), error[1]);

                // The buttons come back only after the error dialog closes, so this polls until
                // both are enabled before Cancel ends the program.
                WaitFor(() => OnUI(form, () => form.generateButton.Enabled && form.browseButton.Enabled) ? form : null);
                OnUI(form, () => { form.cancelButton.PerformClick(); return 0; });
            });
        }

        [Fact]
        public void BrowsePicksAZipPath()
        {
            RunProgram(new string[0], CultureInfo.InvariantCulture, form =>
            {
                OnUI(form, () => { form.pathBox.Text = Path.Combine(OUTPUT, "picked"); return 0; });
                // BeginInvoke, not Invoke: the click opens a modal save dialog, and Invoke would
                // block this thread until that dialog closed.
                form.BeginInvoke(new Action(form.browseButton.PerformClick));

                // The save dialog is found as any visible open Form other than MainForm.
                var dialog = WaitFor<Form>(f => !(f is MainForm));
                OnUI(dialog, () => { dialog.AcceptButton.PerformClick(); return 0; });

                // DefaultExt turns the typed name picked into picked.zip once the dialog is
                // accepted.
                WaitFor(() => OnUI(form, () => form.pathBox.Text) == Path.Combine(OUTPUT, "picked.zip") ? form : null);
                OnUI(form, () => { form.cancelButton.PerformClick(); return 0; });
            });
        }

        [Fact]
        public void OpensInTheUserLanguageAndCancelCloses()
        {
            RunProgram(new string[0], new CultureInfo("fr-FR"), form =>
            {
                // fr-FR finds French strings under FR-FR or its parent FR.
                Assert.Equal("Générer le codbug", OnUI(form, () => form.Text));
                OnUI(form, () => { form.cancelButton.PerformClick(); return 0; });
            });
        }
    }
}
