// Replacement for the MKII scale library's network part, which can't be had here. It talks to
// the scales through the project's own Selvaren.Net.Workstation (connection, status, invoices)
// in the same wire format, and maps what it reads onto the MKII model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MKII.Model;
using Selvaren.Model;
using SelvarenNet = Selvaren.Net;

namespace MKII.Net
{
    public static class NetworkManager
    {
        static readonly List<Workstation> Workstations = new List<Workstation>();
        static int _port = 3000;

        /// <summary>The port the scales listen on.</summary>
        public static void Init(int port)
        {
            _port = port;
        }

        /// <summary>Connects to the scale; it is kept in the list even when it doesn't answer.</summary>
        public static CommandResult AddWorkstation(string ip, int number, out Workstation ws)
        {
            ws = new Workstation(ip, number);
            lock (Workstations)
                Workstations.Add(ws);
            return ws.Connect(_port);
        }

        /// <summary>A scale not added yet is connected here, without reading its invoices.</summary>
        public static Workstation GetScaleByIP(string ip)
        {
            lock (Workstations)
            {
                Workstation ws = Workstations.FirstOrDefault(w => w.WorkstationIP == ip);
                if (ws == null)
                {
                    ws = new Workstation(ip, 0);
                    ws.Connect(_port);
                    Workstations.Add(ws);
                }
                return ws;
            }
        }
    }

    public class Workstation
    {
        public delegate void StatusChangedDelegate(Workstation ws, byte status);
        public delegate void InvoiceReceivedDelegate(Workstation ws, InvoiceHeader header, IList<InvoiceDetail> details);

        readonly SelvarenNet.Workstation _workstation = new SelvarenNet.Workstation();
        InvoiceReceivedDelegate _invoiceReceived;

        /// <summary>Status bytes: 1 off, 2 on.</summary>
        public event StatusChangedDelegate StatusChanged;

        /// <summary>Invoices are read from the first handler on, so none is read unhandled.</summary>
        public event InvoiceReceivedDelegate InvoiceReceived
        {
            add { _invoiceReceived += value; _workstation.StartReadingInvoice(); }
            remove { _invoiceReceived -= value; }
        }

        public string WorkstationIP { get; private set; }
        public int WorkstationNumber { get; private set; }

        internal Workstation(string ip, int number)
        {
            WorkstationIP = ip;
            WorkstationNumber = number;
            _workstation.WorkstationStatusChanged += (w, s) => StatusChanged?.Invoke(this, (byte)(s == SelvarenNet.WorkstationStatus.Connected ? 2 : 1));
            _workstation.InvoiceReceived += Received;
        }

        internal CommandResult Connect(int port)
        {
            return Result(_workstation.Start(WorkstationIP, port, false));
        }

        void Received(SelvarenNet.Workstation w, netReceiptHeader header, IList<netReceiptDetail> details, int lastReceiptNo)
        {
            InvoiceHeader invoice = new InvoiceHeader { InvoiceNo = header.Receipt_no, InvoiceSerialNo = header.Serial_no, InvoiceDateTime = header.Receipt_time };
            List<InvoiceDetail> lines = details.Select((d, i) => new InvoiceDetail
            {
                DetailIndex = i + 1,
                PluId = d.Product_id,
                UnitPrice = d.Price,
                Amount = d.Unit == ConstDefines.Unit.Weight ? d.Weight_quantity / 1000.0 : d.Weight_quantity,
                TotalPrice = d.Total_price,
                Discount = d.Total_discount
            }).ToList();
            _invoiceReceived?.Invoke(this, invoice, lines);
        }

        /// <summary>Sets the scale's clock, as a Persian-calendar "Y/M/D,H:M" text.</summary>
        public Task<CommandResult> UpdateDateTimeAsync(DateTime dateTime)
        {
            PersianCalendar calendar = new PersianCalendar();
            string text = string.Format("{0}/{1:00}/{2:00},{3:00}:{4:00}", calendar.GetYear(dateTime), calendar.GetMonth(dateTime),
                calendar.GetDayOfMonth(dateTime), dateTime.Hour, dateTime.Minute);
            return Task.Run(() => Result(_workstation.SendCommand(Global.NetCommands.Net_Cmd_Update_Date_Time, text)));
        }

        /// <summary>Sends every PLU, the last one as Net_Cmd_Update_All_PLU_Last; stops at the first failure.</summary>
        public Task<CommandResult> SendPluAllAsync(List<Plu> plus, IProgress<int> progress)
        {
            return Task.Run(() =>
            {
                for (int i = 0; i < plus.Count; i++)
                {
                    Plu p = plus[i];
                    byte command = i == plus.Count - 1 ? Global.NetCommands.Net_Cmd_Update_All_PLU_Last : Global.NetCommands.Net_Cmd_Update_All_PLU;
                    if (_workstation.SendCommand(command, p.Memory.ToString(), p.Id.ToString(), p.Name, p.UnitPrice.ToString(), ((char)p.Unit).ToString(),
                        p.Barcode, ((char)p.Attrib).ToString(), p.Tax.ToString(), p.Tare.ToString(), p.DiscountType.ToString(),
                        p.DiscountAmountMin.ToString(), p.DiscountAmountMax.ToString(), p.GroupId.ToString(), p.StockAmount.ToString(),
                        p.PointOfOrder.ToString()) != SelvarenNet.CommandResult.CR_SUCCESS)
                        return CommandResult.Fail;
                    progress?.Report(i + 1);
                }
                return CommandResult.Success;
            });
        }

        static CommandResult Result(SelvarenNet.CommandResult result)
        {
            return result == SelvarenNet.CommandResult.CR_SUCCESS ? CommandResult.Success : CommandResult.Fail;
        }
    }
}
