/*
 * Runs the Workplace information plugin against a real nats-server started for each test, with a
 * responder that answers bwp.discover with JSON in the device's shape. Tests trace how the reply
 * fills DeviceInformation and how a missing server or responder gives the Error state. They also
 * check that a list keeps its order and raises one event per item, and the start and stop headers.
 */
using System.Net;
using Welvitec.Device.Discovery.Plugin;
using Welvitec.Device.Discovery.Plugin.Information.Workplace;

namespace Welvitec.Tests;

public sealed class WorkplaceInformationTests : IDisposable
{
    private const string Assembly = "Welvitec.Device.Discovery.Plugin.Information.Workplace";
    private const string Reply = """
        {"FirmwareVersion":"2.4.1","SerialNumber":"SN-1","ModelName":"WP-100","ProductFamily":"Workplace",
         "Capabilities":{"video":true},"WorkplaceInformation":{"DeviceId":"d-1","OrgId":"o-1","LocationId":"l-1"}}
        """;
    private readonly IProvideDeviceInformation plugin = Plugins.Create<IProvideDeviceInformation>(Assembly);
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own server on a free port.
    /// </summary>
    private readonly NatsServer server = new();
    private readonly List<DeviceInformation> provided = [];

    public WorkplaceInformationTests()
    {
        plugin.DeviceInformationProvided += (_, args) => provided.Add(args.Information);
        plugin.Start();
    }

    public void Dispose()
    {
        plugin.Stop();
        server.Dispose();
    }

    private static DiscoveryDeviceData Device(int port, string hostName = "device") =>
        new() { IpAddress = IPAddress.Loopback, Port = port, HostName = hostName };

    [Fact]
    public async Task GetInformationFillsUniversalDataFromTheReply()
    {
        // Disposing the returned client at the end of the test ends the responder.
        await using var responder = await server.Respond(Reply);

        var information = await plugin.GetInformation(Device(server.Port));

        Assert.Equal(DeviceState.Available, information.State);
        var data = information.UniversalData!;
        // Address and host name come from the device asked; serial, model, family and firmware
        // come from the reply, with 2.4.1 parsed into a Version.
        Assert.Equal(("127.0.0.1", "device", "SN-1", "WP-100", "Workplace", new Version(2, 4, 1)),
                     (data.IpAddress.ToString(), data.HostName, data.SerialNumber, data.Model, data.ProductFamily, data.FirmwareVersion));
        Assert.Equal("d-1", Assert.IsType<WorkplaceDeviceInformationData>(information.DeviceModel).WorkplaceInformation.DeviceId);
        Assert.Same(information, Assert.Single(provided));
    }

    [Fact]
    public async Task AnUnparsableFirmwareVersionGivesZero()
    {
        await using var responder = await server.Respond(Reply.Replace("2.4.1", "two"));

        var information = await plugin.GetInformation(Device(server.Port));

        Assert.Equal(DeviceState.Available, information.State);
        // An unparsable firmware, here "two", yields 0.0 while the state stays Available.
        Assert.Equal(new Version(0, 0), information.UniversalData!.FirmwareVersion);
    }

    [Fact]
    public async Task NoServerOrNoResponderGivesError()
    {
        // The first port has no server listening; the second has a server but no subscriber on
        // bwp.discover.
        foreach (var port in new[] { NatsServer.FreePort(), server.Port })
        {
            var information = await plugin.GetInformation(Device(port));

            Assert.Equal(DeviceState.Error, information.State);
            // Even on error, the result keeps the asked device's host name and carries no model
            // data.
            Assert.Equal("device", information.UniversalData!.HostName);
            Assert.Null(information.DeviceModel);
        }
    }

    [Fact]
    public async Task GetInformationForAListKeepsItsOrder()
    {
        await using var responder = await server.Respond(Reply);

        // Results follow the input order: the silent device comes first, though it fails, then the
        // answering one.
        var information = await plugin.GetInformation([Device(NatsServer.FreePort(), "silent"), Device(server.Port, "answering")]);

        Assert.Equal([("silent", DeviceState.Error), ("answering", DeviceState.Available)],
                     information.Select(item => (item.UniversalData!.HostName, item.State)));
        Assert.Equal(information, provided);
        Assert.Empty(await plugin.GetInformation(new List<DiscoveryDeviceData>()));
        // The empty call returned nothing and raised no event.
        Assert.Equal(2, provided.Count);
    }

    [Fact]
    public void StartAndStopWriteTheirHeadersAndTheIdentityMatchesDiscovery()
    {
        var written = Plugins.StartAndStopLog(Plugins.Create<IProvideDeviceInformation>(Assembly), Assembly, "Information(Workplace)-");

        Assert.Matches(@"Starting 'Workplace device information plugin over NATS' v1\.0\.0\.0 on .*\n(.*\n)*.*Ending 'Workplace device information plugin over NATS' v1\.0\.0\.0 on .*\n.*\*{90}\n$", written);
        // The same service type the stub device advertises, with .local added; a host lists this
        // name with its discoverers.
        Assert.Equal("_welvitec-wpdiscovery._tcp.local", plugin.DiscoveryServiceName);
        Assert.Empty(plugin.GetSettings());
    }
}
