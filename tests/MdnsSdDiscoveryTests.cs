/*
 * Starts the MDNS-SD discovery plugin for each test, records both of its events, and plays devices
 * with Makaretu advertisers on chosen addresses and ports. Disposal stops the plugin, then the
 * advertisers. Tests check which services are reported, that each Discover reports afresh, the
 * settings, and the start and stop headers.
 */
using System.Net;
using Makaretu.Dns;
using Welvitec.Device.Discovery.Plugin;

namespace Welvitec.Tests;

/// <summary>
/// Devices are played by Makaretu's ServiceDiscovery; run inside stubs/isolated.sh.
/// </summary>
public sealed class MdnsSdDiscoveryTests : IDisposable
{
    private const string Assembly = "Welvitec.Device.Discovery.Plugin.Discovery.MDNS_SD";
    private readonly IProvideDeviceDiscovery plugin = Plugins.Create<IProvideDeviceDiscovery>(Assembly);
    private readonly List<ServiceDiscovery> devices = [];
    private readonly List<DeviceDiscoveredEventArgs> found = [];
    private readonly List<DevicesDiscoveredEventArgs> ended = [];

    public MdnsSdDiscoveryTests()
    {
        // Additions to found are taken under a lock, so overlapping raises cannot corrupt the
        // list.
        plugin.DeviceDiscovered += (_, args) => { lock (found) found.Add(args); };
        plugin.DevicesDiscovered += (_, args) => ended.Add(args);
        plugin.Start();
    }

    public void Dispose()
    {
        plugin.Stop();
        devices.ForEach(device => device.Dispose());
    }

    private void Advertise(string instance, string service, string address, ushort port)
    {
        var device = new ServiceDiscovery { AnswersContainsAdditionalRecords = true };
        device.Advertise(new ServiceProfile(instance, service, port, [IPAddress.Parse(address)]));
        devices.Add(device);
    }

    [Fact]
    public async Task DiscoverFindsEveryDeviceOfAListedService()
    {
        Advertise("device-one", "_welvitec-two._tcp", "127.0.0.1", 4301);
        Advertise("device-two", "_welvitec-two._tcp", "127.0.0.2", 4302);
        // Services are listed with the .local domain, while the advertisements give the bare
        // service type.
        plugin.Services.Add("_welvitec-two._tcp.local");

        await plugin.Discover();

        Assert.Equal(2, found.Count);
        // One Discover raises DevicesDiscovered once, with the devices grouped by service name.
        var discovered = Assert.Single(ended).DiscoveredDevices;
        var onService = Assert.Single(discovered);
        Assert.Equal("_welvitec-two._tcp.local", onService.Key);
        // Sorted by port because the order in which devices answer is not fixed.
        var byPort = onService.Value.OrderBy(device => device.Device.Port).ToList();
        Assert.Equal(["127.0.0.1:4301:device-one", "127.0.0.2:4302:device-two"],
                     byPort.Select(device => $"{device.Device.IpAddress}:{device.Device.Port}:{device.Device.HostName}"));
        Assert.All(byPort, device => Assert.NotEmpty(device.LastSeen));
    }

    [Fact]
    public async Task OnlyListedServicesAreRecordedAndEachDiscoverStartsEmpty()
    {
        Advertise("listed", "_welvitec-rules._tcp", "127.0.0.1", 4311);
        Advertise("unlisted", "_welvitec-other._tcp", "127.0.0.3", 4313);
        plugin.Services.Add("_welvitec-rules._tcp.local");

        await plugin.Discover();
        plugin.Services.Clear();
        // With the list cleared, the second Discover reports nothing, so results of the first are
        // not carried over.
        await plugin.Discover();

        Assert.Equal(["listed"], found.Select(args => args.DeviceDataDiscovered.Device.HostName));
        Assert.Equal(2, ended.Count);
        Assert.Empty(ended[1].DiscoveredDevices);
    }

    [Fact]
    public void SettingsLeaveLoopbackOut()
    {
        var settings = plugin.GetSettings();

        Assert.Equal(true, settings["AutomaticDiscovery"]);
        // The adapter list is a sequence of NetworkInterfaceData and is expected empty in this
        // test's network.
        Assert.Empty(Assert.IsAssignableFrom<IEnumerable<NetworkInterfaceData>>(settings["NetworkAdapters"]));
    }

    [Fact]
    public void StartAndStopWriteTheirHeaders()
    {
        // A fresh instance, since the constructor already started the field's plugin.
        var other = Plugins.Create<IProvideDeviceDiscovery>(Assembly);

        var written = Plugins.StartAndStopLog(other, Assembly, "Discovery(MDNS-SD)-");

        // The written text must end with the Ending header, then a line of 90 asterisks.
        Assert.Matches(@"Starting 'MDNS-SD device discovery plugin' v1\.0\.0\.0 on .*\n(.*\n)*.*Ending 'MDNS-SD device discovery plugin' v1\.0\.0\.0 on .*\n.*\*{90}\n$", written);
    }
}
