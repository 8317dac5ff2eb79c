/*
 * Event payload wrapping one DeviceInformation, fixed at construction and read-only afterwards.
 */
namespace Welvitec.Device.Discovery.Plugin;

public class DeviceInformationProvidedEventArgs : EventArgs
{
  public DeviceInformationProvidedEventArgs(DeviceInformation information)
  {
    Information = information;
  }

  public DeviceInformation Information { get; }
}
