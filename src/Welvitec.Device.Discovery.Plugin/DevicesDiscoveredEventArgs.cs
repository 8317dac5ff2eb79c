/*
 * Event payload mapping string keys to bags of device data; it keeps the caller's dictionary
 * itself, not a copy.
 */
using System.Collections.Concurrent;

namespace Welvitec.Device.Discovery.Plugin;

public class DevicesDiscoveredEventArgs : EventArgs
{
  public DevicesDiscoveredEventArgs(ConcurrentDictionary<string, ConcurrentBag<DiscoveredDeviceData>> devices)
  {
    DiscoveredDevices = devices;
  }

  public ConcurrentDictionary<string, ConcurrentBag<DiscoveredDeviceData>> DiscoveredDevices { get; }
}
