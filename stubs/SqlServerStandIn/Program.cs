// Stand-in for SQL Server, which can't be had here: listens on 127.0.0.1, speaks TDS to
// System.Data.SqlClient, and keeps the data in one SQLite database file. It runs the T-SQL
// scripts it is given at start (tables and stored procedures).
//
// Usage: dotnet SqlServerStandIn.dll --port 14330 --db data.db --user sa --password secret script.sql ...
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string> { ["--port"] = "14330", ["--db"] = "standin.db", ["--user"] = "sa", ["--password"] = "" };
            List<string> scripts = new List<string>();
            for (int i = 0; i < args.Length; i++)
                if (options.ContainsKey(args[i]))
                    options[args[i]] = args[++i];
                else
                    scripts.Add(args[i]);
            TSqlEngine engine = new TSqlEngine(options["--db"]);
            foreach (string script in scripts)
                engine.RunScript(File.ReadAllText(script));
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(options["--port"]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1,{0}", ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() =>
                {
                    try
                    {
                        using (client)
                            new TdsSession(client.GetStream(), engine, options["--user"], options["--password"]).Run();
                    }
                    catch (IOException) { }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
