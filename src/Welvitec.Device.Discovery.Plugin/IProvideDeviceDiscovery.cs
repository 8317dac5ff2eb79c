using System.Collections.Concurrent;

namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Discovered devices are grouped by a string key, each key holding a bag of entries.
/// </summary>
public interface IProvideDeviceDiscovery : IProvideId, IProvideSettings, ISupportStartAndStop
{
  // Bool indicating if the discovery services are allowed to look for specific services, most useful if the SDK documents
  // what services are discoverable and what they are called
  bool UseServices { get; }
  // List of services to discovery for in network.  These can be published by Welvitec.Device.Service.ServiceBrowser NuGet library
  List<string> Services { get; }

  /// <summary>
  /// Service which looks for devices on a network using UDP broadcasts, direct packets, or services
  /// </summary>
  /// <returns></returns>
  Task Discover();
  /// <summary>
  /// A device is found event
  /// </summary>
  event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

  /// <summary>
  /// This will return now and again a list of Discovery device data 
  /// </summary>
  event EventHandler<DevicesDiscoveredEventArgs> DevicesDiscovered;

  /// <summary>
  /// List of devices discovered
  /// </summary>
  ConcurrentDictionary<string, ConcurrentBag<DiscoveredDeviceData>> DiscoveredDevices { get; }
}
