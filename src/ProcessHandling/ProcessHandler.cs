/*
 * Starts external processes, keeps each one it started in a list, and waits on them with a timeout
 * while reporting progress. Start builds the ProcessStartInfo and records the process; Wait polls
 * WaitForExit in small slices, raising Observable with ProgressEventArgs of elapsed and total
 * milliseconds, then optionally kills a process that outlived the timeout. The id-based overloads
 * search the same list, so they only find processes this instance started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ReportCodBug.ProcessHandling
{
    // fix(ReportCodBug:201801170952): ReportCodBug.ProcessHandling.ProcessHandler class
    /**
     * Process[]: ensemble des processus en cours sur la machine courante
     * WaitForExit(int): Met en pause l'application en cours de déroulement (le thread courant) le temps que le processus se termine
     * 
     * Process.Start / ProcessStartInfo lance un processus en embarquant ses paramètres (arguments en ligne de commande)
     * exemple opérationnel : Process.Start(Cmd, CmdArgs).WaitForExit(10000);
     */
	public sealed class ProcessHandler : IProcessHandler, IObservable
	{
        public event EventHandler Observable;

        public ProcessHandler(params EventHandler[] waitingCallbacks)
        {
            foreach (var handler in waitingCallbacks)
            {
                this.Observable += handler;
            }
        }

        private readonly List<Process> processes = new List<Process>();

        public List<Process> GetPendingProcess()
        {
            // A copy, so callers can't change which processes are tracked.
            return new List<Process>(this.processes);
        }

        // process checker
        public bool IsHandling(Process process)
        {
            return this.processes.Contains(process);
        }
        public bool IsHandling(int id)
        {
            return this.processes.Find((p) => p.Id == id) != null;
        }
        /// <summary>
        /// Null for a process this instance did not start; otherwise true until it has exited.
        /// </summary>
        public bool? IsRunning(Process process)
        {
            if (this.IsHandling(process))
            {
                return !process.HasExited;
            }

            return null;
        }
        public bool? IsRunning(int id)
        {
            if (this.IsHandling(id))
            {
                return !this.processes.Find((p) => p.Id == id).HasExited;
            }

            return null;
        }

        // events
        public void Notify(EventArgs args)
        {
            this.Observable?.Invoke(this, args);
        }

        // process logic
        public Process Start(string cmd, string args = null, bool redirectOutput = false)
        {
            try
            {
                // start logic
                var psi = string.IsNullOrEmpty(args) ? new ProcessStartInfo(cmd) : new ProcessStartInfo(cmd, args);

                if (redirectOutput)
                {
                    // Redirecting output requires UseShellExecute to be false, which is why it is
                    // set together with the redirects.
                    psi.RedirectStandardOutput = true;
                    psi.RedirectStandardError = true;
                    psi.UseShellExecute = false;
                }

                var process = Process.Start(psi);

                // keep track
                this.processes.Add(process);

                return process;
            }
            catch
            {
                // Any start failure, such as a missing executable, yields null; passed on to Wait,
                // that null is not tracked, so StartAndWait returns null too.
                return null;
            }
        }
        public int? StartAndWait(string cmd, string args = null, int timeout = 1000, bool killAfterTimeout = true, bool redirectOutput = false)
        {
            // start logic
            var process = this.Start(cmd, args, redirectOutput);

            // keep track
            return this.Wait(process, timeout, killAfterTimeout);
        }
        public int? Wait(Process process, int timeout = 1000, bool killAfterTimeout = true)
        {
            if (this.IsHandling(process))
            {
                this.Notify(new ProgressEventArgs(0, timeout));

                var cumul = 0;

                // Polls in about a hundred slices of at least 1 ms: timeout 1000 gives 10 ms
                // slices and up to 100 progress events, while timeout 50 gives 1 ms slices.
                var part = Math.Max(1, timeout / 100);
                var hasExited = false;
                while (cumul < timeout && !hasExited)
                {
                    hasExited = process.WaitForExit(part);

                    cumul += part;

                    this.Notify(new ProgressEventArgs(cumul, timeout));
                }

                // A final full-progress event is sent whether the process exited early or timed
                // out.
                this.Notify(new ProgressEventArgs(timeout, timeout));

                // can't have an exit code on process[kill], see CommandRedlauncher implementation to find a way of doing it
                if (killAfterTimeout && !hasExited)
                {
                    // Kill is followed by a WaitForExit with no limit, so this call blocks until
                    // the process is gone.
                    process.Kill();

                    process.WaitForExit();
                }

                // A timed-out process yields null even after being killed; an exit code comes back
                // only for a process that ended in time.
                if (!hasExited)
                {
                    return null;
                }

                return process.ExitCode;
            }

            return null;
        }
        public int? Wait(int id, int timeout = 1000, bool killAfterTimeout = true)
        {
            if (this.IsHandling(id))
            {
                return this.Wait(this.processes.Find((p) => p.Id == id), timeout, killAfterTimeout);
            }

            return null;
        }
	}
}
