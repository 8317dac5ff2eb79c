using System.Collections.Concurrent;

namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Returns a success flag; implementations work on List values, unlike the ConcurrentBag in
/// discovery events.
/// </summary>
public interface IProcessDeviceDuplicates
{
  /// <summary>
  /// Check for duplicate devices.  Some networks yield devices with duplicate boot data.  Computer programmer
  /// should filter out the specific duplicates.  Only a small sub-set of the device data is available.
  /// This code will iterate through the duplicates and remove the one that is not put on the network first.
  /// </summary>
  /// <param name="discoveredDevices"></param>
  /// <param name="deviceInformation"></param>
  /// <returns></returns>
  bool ProcessDuplicateDeviceEntries(ConcurrentDictionary<string, List<DiscoveredDeviceData>> discoveredDevices, ConcurrentBag<DeviceInformation> deviceInformation);
}
