/*
 * Event payload carrying one discovered device's data, set once at construction.
 */
namespace Welvitec.Device.Discovery.Plugin;

public class DeviceDiscoveredEventArgs : EventArgs
{
  public DeviceDiscoveredEventArgs(DiscoveredDeviceData deviceData)
  {
    DeviceDataDiscovered = deviceData;
  }

  public DiscoveredDeviceData DeviceDataDiscovered { get; }
}
