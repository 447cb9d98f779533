/*
 * Parses the command line into the shared Args parser, then runs MainForm on this STA thread until
 * the window closes.
 */
using ReportCodBug.ProcessHandling;
using System;
using System.Windows.Forms;

namespace ReportCodBug
{
    static class Program
    {
        public static IArgsParser Args { get; private set; }

        [STAThread]
        internal static void Main(string[] args)
        {
            Args = new ArgsParser(args);

            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
