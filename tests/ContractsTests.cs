using System.Net;
using Welvitec.Device.Discovery.Plugin;

namespace Welvitec.Tests;

public class ContractsTests
{
  private static DiscoveredDeviceData Device(string address, int port) =>
    new() { Device = { IpAddress = IPAddress.Parse(address), Port = port } };

  [Fact]
  public void JsonConvertWritesEnumNamesAndAddressesAsText()
  {
    var data = new DeviceInformation { State = DeviceState.Available, UniversalData = new UniversalDeviceData { IpAddress = IPAddress.Parse("127.0.0.2") } };

    var indented = Json.Convert(data);
    var oneLine = Json.Convert(data, false);

    Assert.Contains("\"State\": \"Available\"", indented);
    Assert.Contains("\"IpAddress\": \"127.0.0.2\"", indented);
    Assert.Contains("\n", indented);
    Assert.DoesNotContain("\n", oneLine);
    Assert.Contains("\"State\":\"Available\"", oneLine);
  }

  [Fact]
  public void ComparerMatchesOnAddressAndPort()
  {
    var comparer = new DiscoveredDeviceDataIpAddressComparer();

    Assert.True(comparer.Equals(Device("127.0.0.1", 4222), Device("127.0.0.1", 4222)));
    Assert.False(comparer.Equals(Device("127.0.0.1", 4222), Device("127.0.0.1", 4223)));
    Assert.False(comparer.Equals(Device("127.0.0.1", 4222), null));
    Assert.False(comparer.Equals(null, Device("127.0.0.1", 4222)));
    Assert.Single(new[] { Device("127.0.0.1", 4222), Device("127.0.0.1", 4222) }.Distinct(comparer));
  }
}
