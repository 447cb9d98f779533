/*
 * Builds a fixed-size message dialog with an optional icon, a word-wrapped label and a localized
 * OK button, and sizes the window from its contents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReportCodBug
{
    public sealed class OKDialogForm : Form
    {
        private OKDialogForm(string title, string text, Icon icon)
        {
            var left = 12;
            // Without an icon the text starts at the left margin; with one it shifts right by the
            // icon width plus 12.
            if (icon != null)
            {
                this.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Location = new Point(12, 12), Size = icon.Size });
                left += icon.Width + 12;
            }

            // A proposed height of 0 leaves the height open, so this gives the height the text
            // needs when wrapped at 420 pixels.
            var textSize = TextRenderer.MeasureText(text, this.Font, new Size(420, 0), TextFormatFlags.WordBreak);
            var label = new Label { Text = text, Size = new Size(420, textSize.Height), Location = new Point(left, 12) };
            this.Controls.Add(label);

            var okButton = new Button { Text = LanguageManager.Get("Button", "Ok"), DialogResult = DialogResult.OK };
            // Right-aligns the button with the label's right edge, left + 420.
            okButton.Location = new Point(left + 420 - okButton.Width, label.Bottom + 12);
            this.Controls.Add(okButton);

            this.Text = title;
            this.AcceptButton = okButton;
            // The client area ends 12 pixels right of and below the button, which shares the
            // label's right edge and sits under it.
            this.ClientSize = new Size(okButton.Right + 12, okButton.Bottom + 12);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
        }

        // shows the dialog on the owner's UI thread, from any thread, and returns when it is closed
        public static void Create(Form owner, string title, string text, Icon icon)
        {
            owner.Invoke(new Action(() =>
            {
                // A modal form is hidden, not disposed, when it closes, so using disposes it after
                // ShowDialog returns.
                using (var dialog = new OKDialogForm(title, text, icon))
                {
                    dialog.ShowDialog(owner);
                }
            }));
        }
    }
}
