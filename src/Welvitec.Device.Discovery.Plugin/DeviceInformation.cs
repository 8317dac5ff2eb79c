/*
 * Holds what a provider reports about one device: state, message, optional universal data and a
 * device-specific model. The provider name is private, defaults to empty, and is reached only
 * through its two methods.
 */
namespace Welvitec.Device.Discovery.Plugin;

public class DeviceInformation
{
  public void SetProviderName(string providerName)
  {
    ProviderName = providerName;
  }

  public string GetProviderName()
  {
    return ProviderName;
  }

  public UniversalDeviceData? UniversalData { get; set; }
  public string Message { get; set; } = string.Empty;
  public DeviceState State { get; set; }
  private string ProviderName { get; set; } = string.Empty;

  /// <summary>
  /// This can be any device specific data
  /// </summary>
  public object? DeviceModel { get; set; }
}
