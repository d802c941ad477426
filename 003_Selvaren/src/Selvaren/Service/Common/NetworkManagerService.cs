/*
 * Manages the set of networked workstations and relays the receipts they deliver. Workstations
 * come from an XML file beside the assembly or from a delimited text list. Each is started as it
 * is added and kept in one static list shared by every instance, with at most one per IP address.
 * A workstation's InvoiceReceived event goes to the instance that added it, which passes it on to
 * the handlers registered through AddReceiptHandler. Dispose and ClearWorkstationList dispose and
 * remove every workstation, including those added by other instances.
 */
using System.Collections.Generic;
using System.Threading;
using Selvaren.Net;
using Selvaren.Model;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System;

namespace Selvaren.Service.Common
{
    public class NetworkManagerService : IDisposable
    {
        internal delegate void ReceiptHandler(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> details, int lastReceiptNo);
        /// <summary>
        /// The list is static, so all service instances read and change the same list.
        /// </summary>
        private static List<Workstation> _WorkstationList = new List<Workstation>();
        private ReceiptHandler ReceiveDataFromWorkstation;

        public static List<Workstation> WorkstationList
        {
            get
            {
                return _WorkstationList;
            }
        }

        /// <summary>
        /// Adds without a lock: the combined delegate is stored only if the field still holds the
        /// snapshot it was built from. If another thread changed the field in the meantime, the
        /// loop rereads and retries, so concurrent additions are not lost.
        /// </summary>
        internal void AddReceiptHandler(ReceiptHandler value)
        {
            ReceiptHandler snapshot;
            do
            {
                snapshot = ReceiveDataFromWorkstation;
            }
            while (Interlocked.CompareExchange(ref ReceiveDataFromWorkstation, (ReceiptHandler)Delegate.Combine(snapshot, value), snapshot) != snapshot);
        }

        /// <summary>
        /// Uses the same retry loop as AddReceiptHandler, but with Delegate.Remove; removing a
        /// handler that isn't registered leaves the invocation list as it was.
        /// </summary>
        internal void RemoveReceiptHandler(ReceiptHandler value)
        {
            ReceiptHandler snapshot;
            do
            {
                snapshot = ReceiveDataFromWorkstation;
            }
            while (Interlocked.CompareExchange(ref ReceiveDataFromWorkstation, (ReceiptHandler)Delegate.Remove(snapshot, value), snapshot) != snapshot);
        }

        /// <summary>
        /// path of file which contain list of workstation in xml format
        /// </summary>
        public string WorkstationListPath
        {
            get
            {
                string executingPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return Path.Combine(executingPath, "WorkstationList.xml");
            }
        }

        /// <summary>
        /// get or set if require start reading invoice on each workstation
        /// </summary>
        private bool _IsReadingInvoice = false;
        public bool IsReadingInvoice
        {
            get
            {
                return this._IsReadingInvoice;
            }
            set
            {
                this._IsReadingInvoice = value;
            }
        }

        /// <summary>
        /// Setting IsReadingInvoice alone does not touch any workstation. This method records the
        /// flag and then starts or stops reading on each workstation currently in the list.
        /// </summary>
        public void ReadingInvoice(bool reading_invoice)
        {
            IsReadingInvoice = reading_invoice;
            foreach (Workstation ws in NetworkManagerService._WorkstationList)
            {
                if (IsReadingInvoice)
                    ws.StartReadingInvoice();
                else
                    ws.StopReadingInvoice();
            }
        }

        /// <summary>
        /// Returns true when the file is absent (nothing to load) or fully processed, and false on
        /// any exception. Workstations added before a failure stay in the list.
        /// </summary>
        internal bool LoadWorkstations()
        {
            try
            {
                if (!File.Exists(this.WorkstationListPath))
                    return true;
                using (StreamReader reader = new StreamReader(this.WorkstationListPath))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTD processing is refused and no resolver is set, so the reader fetches no
                    // external content while parsing.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    XmlReader xml_reader = XmlReader.Create(reader, settings);
                    XmlSerializer serializer = new XmlSerializer(typeof(List<WorkstationNode>));
                    List<WorkstationNode> workstation_list = (List<WorkstationNode>)serializer.Deserialize(xml_reader);
                    foreach (WorkstationNode item in workstation_list)
                    {
                        // AddWorkstation skips any entry whose IP is already in the list, so
                        // repeated IPs in the file add nothing.
                        AddWorkstation(item.IP, item.Port);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal CommandResult AddWorkstation(string IP, int port)
        {
            if (GetWorkstation(IP) == null)
            {
                Workstation ws = new Workstation();
                // Handlers are attached before Start so that events raised while starting already
                // reach this service.
                ws.WorkstationStatusChanged += new Workstation.WorkstationStatusChangedDelegate(ws_WorkstationStatusChanged);
                ws.InvoiceReceived += new Workstation.InvoiceReceivedDelegate(ws_InvoiceReceived);
                CommandResult result = ws.Start(IP, port,false); 
                // The workstation is kept whatever result Start returns; the caller only receives
                // that result.
                NetworkManagerService._WorkstationList.Add(ws);   
                return result;
            }
            // When the IP is already present, nothing is started or replaced.
            return CommandResult.WorkstationAlreadyExist;
        }

        private void ws_WorkstationStatusChanged(Workstation ws, WorkstationStatus e)
        {
        }

        private void ws_InvoiceReceived(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> details, int lastReceiptNo)
        {
            // Copying the field first means a concurrent RemoveReceiptHandler that empties it
            // between the null check and the call cannot cause a null invocation.
            ReceiptHandler handler = ReceiveDataFromWorkstation;
            if (handler != null)
                handler(ws, header, details, lastReceiptNo);
        }

        /// <summary>
        /// return workstatin by ip, retun null if there is no workstation with given ip
        /// </summary>
        private Workstation GetWorkstation(string IP)
        {
            // Matches IPAddress by exact, case-sensitive string comparison; the first match wins.
            foreach (Workstation ws in NetworkManagerService._WorkstationList)
                if (ws.IPAddress == IP)
                    return ws;
            return null;
        }

        /// <summary>
        /// dispose all resource
        /// </summary>
        public void Dispose()
        {
            this.ClearWorkstationList();
        }


        public void ClearWorkstationList()
        {
            // Iterates over a copy so that changes to the list while workstations are disposed
            // don't break the enumeration.
            foreach (Workstation ws in _WorkstationList.ToArray())
                ws.Dispose();
            _WorkstationList.Clear();
        }


        internal void AddWorkstationsFromText(string workstation_string_list)
        {
            string[] p = workstation_string_list.Split(new char[] { ';', ',', ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < p.Length / 2; i++)
                this.AddWorkstation(p[i * 2], System.Convert.ToInt32(p[i * 2 + 1]));
        }
    }
}
