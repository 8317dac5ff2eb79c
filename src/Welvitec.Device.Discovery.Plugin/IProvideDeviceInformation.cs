namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Turns endpoint data from discovery into DeviceInformation, matched to a discovery service by
/// name.
/// </summary>
public interface IProvideDeviceInformation : IProvideId, IProvideSettings, ISupportStartAndStop, IProvideDiscoveryServiceName
{
  /// <summary>
  /// This should obtain and return the device information in a synch manner.
  /// </summary>
  /// <param name="data"></param>
  /// <returns></returns>
  Task<DeviceInformation> GetInformation(DiscoveryDeviceData data);

  /// <summary>
  /// This should obtain and return a list of device information in a synch manner.
  /// </summary>
  /// <param name="datum"></param>
  /// <returns></returns>
  Task<List<DeviceInformation>> GetInformation(List<DiscoveryDeviceData> datum);

  /// <summary>
  /// Device Information Event Handler
  /// </summary>
  event EventHandler<DeviceInformationProvidedEventArgs> DeviceInformationProvided;
}
