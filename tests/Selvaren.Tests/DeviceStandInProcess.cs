/*
 * Runs DeviceStandIn.exe under mono with an address, a port and a file of invoice text. It
 * collects every line the program writes to standard output and error, and the constructor blocks
 * until one line says listening. Tests read Output or call WaitFor to see what the device
 * received, and Dispose kills the process. FreePort and StartExe are public static, so other
 * helpers can start programs the same way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Selvaren.Tests
{
    /// <summary>
    /// Runs stubs/DeviceStandIn (the scale stand-in) on a free port of a loopback address and
    /// keeps what it prints.
    /// </summary>
    public sealed class DeviceStandInProcess : IDisposable
    {
        readonly Process _process;
        readonly List<string> _output = new List<string>();
        public string Address { get; private set; }
        public int Port { get; private set; }

        public DeviceStandInProcess(string invoices, string address = "127.0.0.2", int port = 0)
        {
            Address = address;
            // A port of 0 or less is replaced by a random free one.
            Port = port > 0 ? port : FreePort(address);
            string file = Path.GetTempFileName();
            // null invoices give an empty file.
            File.WriteAllText(file, invoices ?? "");
            _process = StartExe("DeviceStandIn.exe", string.Format("{0} {1} {2}", address, Port, file), _output);
            // Throws TimeoutException after 20 seconds if the listening line never appears.
            WaitFor("listening");
        }

        static readonly Random Ports = new Random();

        /// <summary>A free port below 32768, clear of the ephemeral ports.</summary>
        public static int FreePort(string address)
        {
            while (true)
            {
                // Next(20000, 32000) yields 20000 to 31999. A port in use makes Start throw
                // SocketException, and the loop tries another.
                TcpListener listener = new TcpListener(IPAddress.Parse(address), Ports.Next(20000, 32000));
                try
                {
                    listener.Start();
                    listener.Stop();
                    return ((IPEndPoint)listener.LocalEndpoint).Port;
                }
                catch (SocketException) { }
            }
        }

        /// <summary>Starts one of the built programs beside the tests under Mono.</summary>
        public static Process StartExe(string exe, string arguments, List<string> output)
        {
            // The path is quoted so that spaces in the test folder stay inside one argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            Process process = Process.Start(info);
            // Both streams feed the one list under its lock, since the handlers run on other
            // threads. A null Data marks the end of a stream and is dropped.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can loop over it while lines keep
        /// arriving.
        /// </summary>
        public string[] Output { get { lock (_output) return _output.ToArray(); } }

        public string WaitFor(string text, int seconds = 20)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
            {
                // Searches every line since start, so a line printed before the call also matches.
                string line = Output.FirstOrDefault(l => l.Contains(text));
                if (line != null)
                    return line;
            }
            throw new TimeoutException("stand-in printed no '" + text + "':\n" + string.Join("\n", Output));
        }

        public void Dispose()
        {
            // Kills only a running process, so a second Dispose, or one after exit, does nothing.
            if (!_process.HasExited)
                _process.Kill();
        }
    }
}
