/*
 * Carries a step count, Current of Total, which MainForm shows as the progress bar's Value and
 * Maximum.
 */
using System;

namespace ReportCodBug
{
    public sealed class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int current, int total)
        {
            this.Current = current;
            this.Total = total;
        }

        public int Current { get; }
        public int Total { get; }
    }
}
