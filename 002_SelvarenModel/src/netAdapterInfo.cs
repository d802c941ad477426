/*
 * Lists the IPv4 addresses of the machine's Ethernet and Wi-Fi adapters as flat records holding
 * address, gateway, mask, adapter name, type and description. GetAdapterList walks every interface
 * and skips the other interface types. It emits one record for each IPv4 unicast address that has
 * a mask, so an adapter with two IPv4 addresses yields two records.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Selvaren.Model
{
    public class netAdapterInfo
    {
        public string IP { get; set; }
        public string Gateway { get; set; }
        public string NetMask { get; set; }
        public string NetworkType { get; set; }
        public string NetworkName { get; set; }
        public string Description { get; set; }

        public static IList<netAdapterInfo> GetAdapterList()
        {
            IList<netAdapterInfo> list = new List<netAdapterInfo>();
            NetworkInterface[] fNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in fNetworkInterfaces)
            {
                // Only Ethernet and 802.11 interfaces are kept, which drops loopback, tunnel and
                // other interface types.
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    IPInterfaceProperties ipProperties = adapter.GetIPProperties();
                    foreach (UnicastIPAddressInformation ip in ipProperties.UnicastAddresses)
                    {
                        // The null check on the mask also guards the IPv4Mask.ToString call
                        // further down; IPv6 addresses are skipped by the address family test.
                        if (ip.IPv4Mask != null && ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            netAdapterInfo fNetAdapterInfo = new netAdapterInfo();
                            fNetAdapterInfo.IP = ip.Address.ToString();
                            // Only the first gateway is taken; when there is none, the field is an
                            // empty string.
                            fNetAdapterInfo.Gateway = ipProperties.GatewayAddresses.Count > 0
                                ? ipProperties.GatewayAddresses[0].Address.ToString()
                                : string.Empty;
                            fNetAdapterInfo.NetworkName = adapter.Name;
                            fNetAdapterInfo.NetworkType = adapter.NetworkInterfaceType.ToString();
                            fNetAdapterInfo.NetMask = ip.IPv4Mask.ToString();
                            fNetAdapterInfo.Description =  adapter.Description;
                            list.Add(fNetAdapterInfo);
                        }
                    }
                }
            }
            return list;
        }
    }
}
