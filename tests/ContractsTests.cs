/*
 * Checks shared contract helpers: the JSON text that Json.Convert writes, a comparer that treats
 * discovered devices as equal by address and port, and AssemblyAttributeFinder reading the
 * attributes of the assembly that declares a given type.
 */
using System.Net;
using Serilog.Events;
using Welvitec.Device.Discovery.Plugin;

namespace Welvitec.Tests;

public class ContractsTests
{
  /// <summary>
  /// The nested initializer sets properties on the Device object that construction already made, so
  /// it relies on Device being non-null right after new.
  /// </summary>
  private static DiscoveredDeviceData Device(string address, int port) =>
    new() { Device = { IpAddress = IPAddress.Parse(address), Port = port } };

  [Fact]
  public void JsonConvertWritesEnumNamesAndAddressesAsText()
  {
    var data = new DeviceInformation { State = DeviceState.Available, UniversalData = new UniversalDeviceData { IpAddress = IPAddress.Parse("127.0.0.2") } };

    var indented = Json.Convert(data);
    // Passing false turns indentation off; the default used above indents.
    var oneLine = Json.Convert(data, false);

    // Enums come out as their names and IPAddress as its dotted text, not as numbers or nested
    // objects.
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
    // A null on either side compares unequal.
    Assert.False(comparer.Equals(Device("127.0.0.1", 4222), null));
    Assert.False(comparer.Equals(null, Device("127.0.0.1", 4222)));
    // Distinct uses the comparer's hash and equality together, so two devices with the same
    // address and port collapse to one.
    Assert.Single(new[] { Device("127.0.0.1", 4222), Device("127.0.0.1", 4222) }.Distinct(comparer));
  }
}

public class AssemblyAttributeFinderTests
{
  [Fact]
  public void ReadsTheAttributesOfTheDeclaringAssembly()
  {
    var finder = new AssemblyAttributeFinder(typeof(AssemblyAttributeFinderTests));

    Assert.Equal("Welvitec Tests", finder.GetProductName());
    Assert.Equal("Welvitec test assembly", finder.GetDescription());
    Assert.Equal("1.2.3.4", finder.GetVersion());
    Assert.Equal("4.3.2.1", finder.GetFileVersion());
    Assert.Equal("1.2.3.4", finder.GetAVersion());
    // An assembly with no description gives an empty string, not null.
    Assert.Equal(string.Empty, new AssemblyAttributeFinder(typeof(Json)).GetDescription());
  }
}

public class IndividualLogTests
{
  private const string Product = "Welvitec.Tests.IndividualLog";

  private static IndividualLog Log(string name) => new("Welvitec", Product, "1.2.3.4", "Test log", name) { WriteToConsole = false };

  [Fact]
  public void WritesHeadersToADailyFileAndReleasesIt()
  {
    LogFiles.Fresh(Product);
    var log = Log("Headers-");

    log.StartLogging();
    var path = LogFiles.Daily(Product, "Headers-");
    log.Log.Information("between");
    log.StopLogging();

    var text = LogFiles.Read(path);
    Assert.Matches(@"Starting 'Test log' v1\.2\.3\.4 on .*\n.*between.*\n.*Ending 'Test log' v1\.2\.3\.4", text);
    using var exclusive = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
  }

  [Fact]
  public void HonoursMinimumLevel()
  {
    LogFiles.Fresh(Product);
    var log = Log("Level-");
    log.MinimumLevel = LogEventLevel.Warning;

    log.StartLogging();
    log.Log.Information("information message");
    log.Log.Warning("warning message");
    log.StopLogging();

    var text = LogFiles.Read(LogFiles.Daily(Product, "Level-"));
    Assert.DoesNotContain("information message", text);
    Assert.Contains("warning message", text);
  }
}
