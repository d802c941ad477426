/*
 * Starts and stops a service that passes each receipt read from the listed workstations to the
 * database as an invoice. Start first reads settings from the registry and refreshes the
 * connection string, then registers StoreInvoice, adds the workstations from the configured text
 * and turns reading on. Stop undoes these steps in reverse order. The network service is static,
 * so every ServiceManager instance shares it.
 */
using System;
using System.Collections.Generic;
using Selvaren.Model;
using Selvaren.Net;

namespace Selvaren.Service.Common
{
    public class ServiceManager : IDisposable
    {
        static NetworkManagerService _networkManagerService = new NetworkManagerService();
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Start()
        {
            GlobalData.GetDataFromRegistry();
            GlobalData.UpdateConnectionString();
            _networkManagerService.AddReceiptHandler(StoreInvoice);
            _networkManagerService.AddWorkstationsFromText(GlobalData.WorkstationStringList);
            _networkManagerService.ReadingInvoice(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Stop()
        {
            // Reading is turned off before the list is cleared and the handler removed.
            _networkManagerService.ReadingInvoice(false);
            _networkManagerService.ClearWorkstationList();
            _networkManagerService.RemoveReceiptHandler(StoreInvoice);
        }

        static void StoreInvoice(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> details, int lastReceiptNo)
        {
            // Only the workstation's IP address is passed on, and lastReceiptNo is not used.
            DataAccess.InsertInvoice(ws.IPAddress, header, details);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadWorkstationList()
        {
            // This only clears the list and adds no workstations back.
            _networkManagerService.ClearWorkstationList();
        }
    }
}
