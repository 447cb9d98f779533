using System;

namespace ReportCodBug
{
    /// <summary>
    /// Subscribers attach to Observable. Notify raises it with the given args, which are
    /// ProgressEventArgs in this code.
    /// </summary>
    public interface IObservable
    {
        event EventHandler Observable;
        // fix(ReportCodBug): #24 specific event interface
        void Notify(EventArgs args);
    }
}
