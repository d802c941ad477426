/*
 * Carries network configuration as plain strings plus an integer port. Nothing here checks that
 * the address, mask or key strings are well formed.
 */
namespace Selvaren.Model
{
    public class netNetworkSetting
    {
        public string _server_ip { get; set; }
        public int _port { get; set; }
        public string _ssid { get; set; }
        public string _security_mode { get; set; }
        public string _encrypt_type { get; set; }
        public string _wskey { get; set; }
        public string _local_ip { get; set; }
        public string _network_ip_mask { get; set; }
        public string _defult_getway { get; set; }
    }
}
