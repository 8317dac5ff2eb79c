/*
 * Data models for found devices. DiscoveryDeviceData holds the address reached during discovery,
 * UniversalDeviceData adds identity and firmware details, and DiscoveredDeviceData pairs discovery
 * data with a last-seen string.
 */
using System.Net;

namespace Welvitec.Device.Discovery.Plugin;

public class DiscoveryDeviceData : IProvideModelVersion
{
  /// <summary>
  /// Built anew on each read; both models report version 1.0.
  /// </summary>
  public Version ModelVersion => new Version(1, 0);

  /// <summary>
  /// Null until assigned, so callers must set it before using it.
  /// </summary>
  public IPAddress IpAddress { get; set; } = null!;
  public int Port { get; set; }

  public string HostName { get; set; } = string.Empty;
}

public class UniversalDeviceData : IProvideModelVersion
{
  public Version ModelVersion => new Version(1, 0);

  public IPAddress IpAddress { get; set; } = null!;
  public string HostName { get; set; } = string.Empty;
  public string SerialNumber { get; set; } = string.Empty;
  public string Model { get; set; } = string.Empty;
  public string ProductFamily { get; set; } = string.Empty;
  public Version FirmwareVersion { get; set; } = null!;
}

public class DiscoveredDeviceData
{
  public DiscoveryDeviceData Device { get; init; } = new();

  public string LastSeen { get; set; } = string.Empty;
}
