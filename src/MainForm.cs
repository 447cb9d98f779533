/*
 * Builds the one dialog where the user picks a zip path and starts report generation, with every
 * string taken from LanguageManager. Generate reads the path on the UI thread, disables the
 * buttons and runs ReportCodBugWorkflow on a new thread, passing it this form and OnProgress.
 * Progress and failures come back on that thread and reach the controls only through BeginInvoke
 * or Invoke.
 */
using ReportCodBug.Filelists;
using ReportCodBug.Workflow;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ReportCodBug
{
    public sealed class MainForm : Form
    {
        internal readonly TextBox pathBox = new TextBox { Location = new Point(12, 36), Width = 360 };
        internal readonly Button browseButton = new Button { Location = new Point(380, 34), Width = 85 };
        internal readonly Button generateButton = new Button { Location = new Point(289, 100), Width = 85 };
        internal readonly Button cancelButton = new Button { Location = new Point(380, 100), Width = 85 };
        internal readonly ProgressBar progressBar = new ProgressBar { Location = new Point(12, 68), Width = 453 };

        public MainForm()
        {
            this.Text = LanguageManager.Get("Main", "Title");
            this.Controls.Add(new Label { Text = LanguageManager.Get("Main", "Label"), Location = new Point(12, 12), AutoSize = true });

            this.browseButton.Text = LanguageManager.Get("Button", "Browse");
            this.generateButton.Text = LanguageManager.Get("Button", "Generate");
            this.cancelButton.Text = LanguageManager.Get("Button", "Cancel");

            this.browseButton.Click += (sender, e) => this.Browse();
            this.generateButton.Click += (sender, e) => this.Generate();
            this.cancelButton.Click += (sender, e) => this.Close();

            this.Controls.AddRange(new Control[] { this.pathBox, this.browseButton, this.progressBar, this.generateButton, this.cancelButton });

            this.ClientSize = new Size(477, 135);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        // closes the window from any thread
        public void RequestClose()
        {
            // BeginInvoke queues Close on the UI thread and returns at once, so a worker thread
            // neither touches the form directly nor waits on it.
            this.BeginInvoke(new Action(this.Close));
        }

        private void Browse()
        {
            using (var dialog = new SaveFileDialog { Filter = "Zip (*.zip)|*.zip", DefaultExt = "zip", FileName = this.pathBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.pathBox.Text = dialog.FileName;
                }
            }
        }

        private void Generate()
        {
            // The text is read here, on the UI thread, because the worker thread below must not
            // touch the TextBox.
            var path = this.pathBox.Text;
            // The buttons stay disabled during the run, so a second Generate or a Cancel cannot
            // start; in this class only the failure path below turns them back on.
            this.SetButtonsEnabled(false);

            // a foreground thread: the process waits for the workflow's last step after the window closes
            new Thread(() =>
            {
                try
                {
                    new ReportCodBugWorkflow(this, path, this.OnProgress).Run();
                }
                catch (Exception e)
                {
                    // The localized Descr pattern is filled with the exception message and the
                    // crash report folder.
                    var errorInfo = string.Format(LanguageManager.Get("Error", "Descr"), e.Message, IFileList.Instance.CrashReportPath);
                    OKDialogForm.Create(this, LanguageManager.Get("Error", "Title"), errorInfo, SystemIcons.Error);

                    // This runs only after the error dialog is closed, because OKDialogForm.Create
                    // returns only then.
                    this.Invoke(new Action(() => this.SetButtonsEnabled(true)));
                }
            }).Start();
        }

        private void OnProgress(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if a sender passes any other EventArgs type.
            var progress = (ProgressEventArgs)e;
            this.BeginInvoke(new Action(() =>
            {
                // Maximum goes first because ProgressBar throws when Value exceeds Maximum: with
                // the default Maximum of 100, setting Value to 150 before Maximum would fail.
                this.progressBar.Maximum = progress.Total;
                this.progressBar.Value = progress.Current;
            }));
        }

        private void SetButtonsEnabled(bool enabled)
        {
            this.browseButton.Enabled = enabled;
            this.generateButton.Enabled = enabled;
            this.cancelButton.Enabled = enabled;
        }
    }
}
