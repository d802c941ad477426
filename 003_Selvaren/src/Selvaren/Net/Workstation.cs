/*
 * Connects over TCP to a device at ip:port, sends it command packets, and on a background thread
 * keeps asking it for invoices, raising InvoiceReceived with the parsed header and lines.
 * SendCommand and the reading loop share one socket, and _locker serializes every use of it, so a
 * request and another request's reply never interleave on the wire. Any exception while talking
 * closes the socket and sets the status to Disconnected. The next SendCommand or loop pass then
 * connects again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Selvaren.Model;
using Selvaren.Service.Common;

namespace Selvaren.Net
{
    /// <summary>
    /// گرفه شبکه ای: اتصال به ترازو و خواندن فاکتورهای آن
    /// </summary>
    public class Workstation : IDisposable
    {
        public delegate void WorkstationStatusChangedDelegate(Workstation ws, WorkstationStatus status);
        public delegate void InvoiceReceivedDelegate(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> details, int lastReceiptNo);

        /// <summary>
        /// Raised by SetStatus on whichever thread connected or disconnected, which may be the
        /// reading thread.
        /// </summary>
        public event WorkstationStatusChangedDelegate WorkstationStatusChanged;
        /// <summary>
        /// Raised by the reading thread after it has left _locker, so other threads can use the
        /// socket while a handler runs.
        /// </summary>
        public event InvoiceReceivedDelegate InvoiceReceived;

        private Socket _socket;
        private Thread _readingThread;
        /// <summary>
        /// Volatile because StopReadingInvoice writes it on one thread while ReadInvoices reads it
        /// on the reading thread.
        /// </summary>
        private volatile bool _isReadingInvoice;
        private readonly object _locker = new object();
        /// <summary>
        /// Starts as Disconnected, so the first successful Connect raises WorkstationStatusChanged.
        /// </summary>
        private WorkstationStatus _status = WorkstationStatus.Disconnected;

        public string IPAddress { get; private set; }
        public int Port { get; private set; }
        public string FullAddress { get { return string.Format("{0}:{1}", IPAddress, Port); } }
        public WorkstationStatus WorkstationStatus { get { return _status; } }

        /// <summary>
        /// Connects to ip:port; with readInvoice set, reading invoices starts at once.
        /// </summary>
        public CommandResult Start(string ip, int port, bool readInvoice)
        {
            IPAddress = ip;
            Port = port;
            CommandResult result;
            lock (_locker)
                result = Connect();
            // The thread starts even when Connect failed; its loop retries the connection on each
            // pass.
            if (readInvoice)
                StartReadingInvoice();
            return result;
        }

        public void StartReadingInvoice()
        {
            // Once the flag is set, a later call returns, so repeated calls do not start a second
            // polling thread.
            if (_isReadingInvoice)
                return;
            _isReadingInvoice = true;
            _readingThread = new Thread(ReadInvoices) { IsBackground = true };
            _readingThread.Start();
        }

        public void StopReadingInvoice()
        {
            _isReadingInvoice = false;
            // Join is skipped when called from the reading thread itself, such as from an
            // InvoiceReceived handler, because that thread would wait on itself for ever.
            // Otherwise the caller waits out the current sleep and any read in progress.
            if (_readingThread != null && _readingThread != Thread.CurrentThread)
                _readingThread.Join();
            _readingThread = null;
        }

        /// <summary>
        /// Sends one command and waits for the device's Net_Cmd_Data_Pack_OK.
        /// </summary>
        public CommandResult SendCommand(byte command, params string[] fields)
        {
            lock (_locker)
            {
                try
                {
                    // A dropped or never-made connection is made again here, on demand.
                    if (_socket == null && Connect() != CommandResult.CR_SUCCESS)
                        return CommandResult.CR_FAIL;
                    _socket.Send(NetPacket.Build(command, fields));
                    string reply = ReadReply();
                    // The reply is the packet text without delimiters, so [0] is the device's
                    // command byte. Anything but Net_Cmd_Data_Pack_OK counts as failure.
                    return reply[0] == Global.NetCommands.Net_Cmd_Data_Pack_OK ? CommandResult.CR_SUCCESS : CommandResult.CR_FAIL;
                }
                catch (Exception)
                {
                    // On a timeout, a closed peer or a send error the socket is dropped, so a late
                    // reply cannot be read as the answer to the next command.
                    Disconnect();
                    return CommandResult.CR_FAIL;
                }
            }
        }

        public void Dispose()
        {
            // The thread is stopped first, so it cannot connect again after the socket is closed.
            StopReadingInvoice();
            lock (_locker)
                Disconnect();
        }

        private CommandResult Connect()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                // Waiting on BeginConnect bounds the connect to NetworkTimeout seconds; for
                // example, 5 gives 5000 ms.
                IAsyncResult connecting = socket.BeginConnect(IPAddress, Port, null, null);
                if (!connecting.AsyncWaitHandle.WaitOne(NetworkSettings.NetworkTimeout * 1000))
                    throw new TimeoutException();
                socket.EndConnect(connecting);
            }
            catch (Exception)
            {
                // On failure _socket is left as it was.
                socket.Close();
                SetStatus(WorkstationStatus.Disconnected);
                return CommandResult.CR_FAIL;
            }
            _socket = socket;
            SetStatus(WorkstationStatus.Connected);
            return CommandResult.CR_SUCCESS;
        }

        private void Disconnect()
        {
            if (_socket != null)
                _socket.Close();
            _socket = null;
            SetStatus(WorkstationStatus.Disconnected);
        }

        private void SetStatus(WorkstationStatus status)
        {
            // An unchanged status returns early, so repeated failed connects raise Disconnected
            // only once.
            if (_status == status)
                return;
            _status = status;
            if (WorkstationStatusChanged != null)
                WorkstationStatusChanged(this, status);
        }

        private string ReadReply()
        {
            string reply = NetPacket.Read(_socket, NetworkSettings.NetworkTimeout);
            // The peer closing becomes an exception, so callers take their Disconnect path.
            if (reply == null)
                throw new IOException("connection closed");
            return reply;
        }

        /// <summary>
        /// Asks for the next invoice again and again, NetworkDelay milliseconds apart, and
        /// connects again when the connection was lost.
        /// </summary>
        private void ReadInvoices()
        {
            // The loop also ends once NetworkSettings.IsRunning turns false, without
            // StopReadingInvoice.
            while (_isReadingInvoice && NetworkSettings.IsRunning)
            {
                netReceiptHeader header = new netReceiptHeader();
                List<netReceiptDetail> details = new List<netReceiptDetail>();
                int lastReceiptNo = -1;
                bool received = false;
                lock (_locker)
                {
                    try
                    {
                        // A socket dropped by an earlier error is replaced here. A failed connect
                        // just sleeps NetworkDelay and tries again.
                        if (_socket != null || Connect() == CommandResult.CR_SUCCESS)
                            received = ReadInvoice(header, details, out lastReceiptNo);
                    }
                    catch (Exception)
                    {
                        Disconnect();
                    }
                }
                if (received && InvoiceReceived != null)
                    InvoiceReceived(this, header, details, lastReceiptNo);
                // NetworkDelay is in milliseconds; it also spaces out reconnect attempts.
                Thread.Sleep(NetworkSettings.NetworkDelay);
            }
        }

        /// <summary>
        /// The device answers Net_Cmd_Invoice_Request with Net_Cmd_No_New_Invoice, or with the
        /// header (Net_Cmd_Start_Factor), each line (Net_Cmd_Next_Factor) and
        /// Net_Cmd_Invoice_List_Completed.
        /// </summary>
        private bool ReadInvoice(netReceiptHeader header, List<netReceiptDetail> details, out int lastReceiptNo)
        {
            lastReceiptNo = -1;
            _socket.Send(NetPacket.Build(Global.NetCommands.Net_Cmd_Invoice_Request));
            string reply = ReadReply();
            // Net_Cmd_No_New_Invoice, or any other answer, means there is nothing to read.
            if (reply[0] != Global.NetCommands.Net_Cmd_Start_Factor)
                return false;
            // The lines are read even when the header fails to parse, so they are taken off the
            // socket and not mistaken for the next reply.
            bool parsed = netReceiptHeader.Parse(ref header, reply, out lastReceiptNo);
            // Stops at the first packet that is not Net_Cmd_Next_Factor, usually
            // Net_Cmd_Invoice_List_Completed. Substring(2) drops the command character and its
            // '\n': "N\nabc" gives "abc".
            for (reply = ReadReply(); reply[0] == Global.NetCommands.Net_Cmd_Next_Factor; reply = ReadReply())
                details.Add(netReceiptDetail.Create(header.Receipt_no, reply.Substring(2)));
            // A header that did not parse suppresses InvoiceReceived, although its lines were
            // already read.
            return parsed;
        }
    }
}
