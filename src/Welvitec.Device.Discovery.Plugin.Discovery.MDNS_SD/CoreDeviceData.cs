/*
 * Plain mutable holder pairing an IP address and port with a host name.
 */
using System.Net;

namespace Welvitec.Device.Discovery.Plugin.Discovery.MDNS_SD;

internal class CoreDeviceData
{
    public IPAddress IpAddress { get; set; }
    public int Port { get; set; }
    public string HostName { get; set; }
}
