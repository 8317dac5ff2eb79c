/*
 * Copies an interface's id, name and description at construction; later changes to the interface
 * are not reflected here.
 */
using System.Net.NetworkInformation;

namespace Welvitec.Device.Discovery.Plugin;

public class NetworkInterfaceData
{
  public NetworkInterfaceData(NetworkInterface networkInterface)
  {
    Id = networkInterface.Id;
    Name = networkInterface.Name;
    Description = networkInterface.Description;
  }

  public string Id { get; set; }
  public string Name { get; set; }
  public string Description { get; set; }
}
