/*
 * Starts the `SqlServerStandIn` build under `dotnet` on a given or free port, with a new database
 * file and the given scripts, and collects its stdout and stderr lines. The constructor blocks
 * until a line starting with "listening" appears, and throws with the captured output if that
 * never happens. `ConnectionString` points at the chosen port, and `Dispose` kills the process and
 * clears the SqlClient pools.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Selvaren.Tests
{
    /// <summary>
    /// Runs stubs/SqlServerStandIn (the SQL Server stand-in) on a free port with a new database
    /// and the given scripts (paths from the repository's root).
    /// </summary>
    public sealed class SqlStandInProcess : IDisposable
    {
        /// <summary>
        /// Five directories up from the test output directory; the dll and script paths are joined
        /// onto it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        readonly Process _process;
        /// <summary>
        /// Filled from the process's event threads and read by `Output`, always under a lock on the
        /// list itself.
        /// </summary>
        readonly List<string> _output = new List<string>();
        public int Port { get; private set; }

        public SqlStandInProcess(params string[] scripts) : this(0, scripts)
        {
        }

        public SqlStandInProcess(int port, params string[] scripts)
        {
            // A port of zero or less picks a free one on 127.0.0.1.
            Port = port > 0 ? port : DeviceStandInProcess.FreePort("127.0.0.1");
            // A GUID file name gives each instance its own database.
            string db = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            string dll = Path.Combine(Root, "stubs/SqlServerStandIn/bin/Debug/net10.0/SqlServerStandIn.dll");
            // Each script path is quoted after joining so spaces survive; the user and password
            // here match `ConnectionString`.
            ProcessStartInfo info = new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --db \"{2}\" --user sa --password Stand1n {3}",
                dll, Port, db, string.Join(" ", scripts.Select(s => "\"" + Path.Combine(Root, s) + "\""))))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            _process = Process.Start(info);
            // A null `Data` marks end of stream and is skipped; the handlers are attached before
            // reading begins, so no line is missed.
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.Add(e.Data); };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.Add(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // Checks every 50 ms; it throws after 30 s, or as soon as the process exits without a
            // "listening" line.
            for (DateTime end = DateTime.Now.AddSeconds(30); !Output.Any(l => l.StartsWith("listening")); Thread.Sleep(50))
                if (DateTime.Now > end || _process.HasExited)
                    throw new TimeoutException("SQL stand-in did not start:\n" + string.Join("\n", Output));
        }

        /// <summary>
        /// Returns a copy so callers can enumerate without holding the lock.
        /// </summary>
        public string[] Output { get { lock (_output) return _output.ToArray(); } }

        public string ConnectionString
        {
            // The catalog is always "standin", independent of the `--db` file path.
            get { return string.Format("Data Source=127.0.0.1,{0};Initial Catalog=standin;User ID=sa;Password=Stand1n", Port); }
        }

        public void Dispose()
        {
            // Kills only a process still running.
            if (!_process.HasExited)
                _process.Kill();
            // Pooled connections to this stand-in are dead now.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }
    }
}
