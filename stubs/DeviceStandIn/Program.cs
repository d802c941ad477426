// Stand-in for a shop scale: the device itself can't be had here. It listens on the address and
// port it is given, answers each invoice request with the next invoice of its invoice file (or
// "no new invoice"), acknowledges every other command and prints every packet it is sent.
//
// Usage: mono DeviceStandIn.exe ADDRESS PORT [INVOICE_FILE]
// The invoice file holds invoices separated by blank lines: first the header's 15 fields, then
// one line of 9 fields for each item, fields separated by tabs (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selvaren.Model;
using Selvaren.Net;

namespace DeviceStandIn
{
    static class Program
    {
        static readonly Queue<string[]> Invoices = new Queue<string[]>();
        static string Address;

        static void Main(string[] args)
        {
            if (args.Length > 2)
                foreach (string block in File.ReadAllText(args[2]).Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
                    Invoices.Enqueue(block.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            TcpListener listener = new TcpListener(IPAddress.Parse(args[0]), int.Parse(args[1]));
            listener.Start();
            Address = args[0] + ":" + args[1];
            Console.WriteLine("{0} listening, {1} invoices", Address, Invoices.Count);
            while (true)
            {
                Socket client = listener.AcceptSocket();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Socket client)
        {
            using (client)
            {
                for (string packet = NetPacket.Read(client, 0); packet != null; packet = NetPacket.Read(client, 0))
                {
                    byte command = (byte)packet[0];
                    Console.WriteLine("{0} <- {1}{2}", Address, command, packet.Substring(1).Replace('\n', '|'));
                    if (command != Global.NetCommands.Net_Cmd_Invoice_Request)
                    {
                        client.Send(NetPacket.Build(Global.NetCommands.Net_Cmd_Data_Pack_OK));
                        continue;
                    }
                    string[] invoice = null;
                    lock (Invoices)
                        if (Invoices.Count > 0)
                            invoice = Invoices.Dequeue();
                    if (invoice == null)
                    {
                        client.Send(NetPacket.Build(Global.NetCommands.Net_Cmd_No_New_Invoice));
                        continue;
                    }
                    client.Send(NetPacket.Build(Global.NetCommands.Net_Cmd_Start_Factor, invoice[0].Split('\t')));
                    foreach (string line in invoice.Skip(1))
                        client.Send(NetPacket.Build(Global.NetCommands.Net_Cmd_Next_Factor, line.Split('\t')));
                    client.Send(NetPacket.Build(Global.NetCommands.Net_Cmd_Invoice_List_Completed));
                    Console.WriteLine("{0} -> invoice {1}", Address, invoice[0].Split('\t')[2]);
                }
            }
        }
    }
}
