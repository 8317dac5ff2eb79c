/*
 * Treats two entries as equal when both address and port match; the hash uses only the address,
 * which equal entries always share.
 */
namespace Welvitec.Device.Discovery.Plugin;

public class DiscoveredDeviceDataIpAddressComparer : IEqualityComparer<DiscoveredDeviceData>
{
  public bool Equals(DiscoveredDeviceData? x, DiscoveredDeviceData? y)
  {
    return x != null && y != null && Equals(x.Device.IpAddress, y.Device.IpAddress) && x.Device.Port == y.Device.Port;
  }

  public int GetHashCode(DiscoveredDeviceData obj)
  {
    return obj.Device.IpAddress.GetHashCode();
  }
}
