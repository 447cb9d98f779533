/*
 * Starts external commands and waits for them, giving the exit code, or null on timeout.
 */
using System.Diagnostics;

namespace ReportCodBug.ProcessHandling
{
    public interface IProcessHandler
    {
        Process Start(string cmd, string args = null, bool redirectOutput = false);
        int? Wait(Process process, int timeout = 1000, bool killAfterTimeout = true);
    }
}
