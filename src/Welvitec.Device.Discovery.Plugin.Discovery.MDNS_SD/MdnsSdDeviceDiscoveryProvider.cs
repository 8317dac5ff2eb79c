using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using Makaretu.Dns;
using Makaretu.Dns.Resolving;
using Serilog;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Welvitec.Device.Discovery.Plugin.Discovery.MDNS_SD;

internal sealed class MdnsSdDeviceDiscoveryProvider : IProvideDeviceDiscovery, IProvideId, IProvideSettings, ISupportStartAndStop
{
    /// <summary>
    /// Service type names to query, matched by exact string equality with PTR answers; if empty, no
    /// queries are sent and no device is recorded.
    /// </summary>
    public List<string> Services { get; } = [];
    public ConcurrentDictionary<string, ConcurrentBag<DiscoveredDeviceData>> DiscoveredDevices { get; } = new();
    private ConcurrentSet<string> DuplicatePrevention { get; } = new();

    public MdnsSdDeviceDiscoveryProvider()
    {
        // The literal always parses, so every instance reports the same Id.
        _ = Guid.TryParse("28E5EC7E-1F42-4288-9B75-932904475F5D", out var guid);
        Id = guid;
    }

    #region IProvideDeviceDiscovery
    #region Private Properties

    private IndividualLog Logger { get; set; }

    #endregion Private Properties
    #endregion IProvideDeviceDiscovery
    #region IProvideId
    public Guid Id { get; }
    #endregion IProvideId
    #region IProvideName
    public string Name => "MDNS-SD Discovery";
    #endregion IProvideName

    #region IProvideDeviceDiscovery
    public bool UseServices => true;

    /// <summary>
    /// Yields "MDNS-SDDiscovery", with spaces removed from Name.
    /// </summary>
    public string SettingsProvider => Name.Replace(" ", string.Empty);
    
    #endregion IProvideDeviceDiscovery
    #region Events

    /// <summary>
    /// DeviceDiscoveredEvent
    /// Fires when a device has been discovered during an ongoing Discovery
    /// </summary>
    public event EventHandler<DeviceDiscoveredEventArgs>? DeviceDiscovered;

    /// <summary>
    /// DevicesDiscoveredEvent
    /// Fires when a Discovery has ended, with all the devices found during it
    /// </summary>
    public event EventHandler<DevicesDiscoveredEventArgs>? DevicesDiscovered;

    #endregion Events

    /// <summary>
    /// Start
    /// Handles starting the Discovery Plugin
    /// </summary>
    public bool Start()
    {   
        // initialize our logger
        AssemblyAttributeFinder attributeFinder = new(GetType());
        var applicationName = attributeFinder.GetProductName();
        var applicationVersion = attributeFinder.GetAVersion();
        var applicationDescription = attributeFinder.GetDescription();

        // Logger is assigned only here, so Start must run before Discover, Stop or GetSettings.
        Logger = new IndividualLog("Welvitec", applicationName, applicationVersion, applicationDescription, "Discovery(MDNS-SD)-")
        {
            WriteToConsole = false
        };
        Logger.StartLogging();

        return true;
    }

    /// <summary>
    /// Stop
    /// Handles stopping the Discovery Plugin
    /// </summary>
    public bool Stop()
    {
        Logger.StopLogging();
        
        return true;
    }

    #region Discovery

    /// <summary>
    /// Discover
    /// Handles discovering devices via MDNS-SD
    /// </summary>
    public async Task Discover()
    {
        var message = "Discovery started";
        Logger.Log.Information(message);
        // Both collections are cleared so that each run reports only what it found itself.
        DiscoveredDevices.Clear();
        DuplicatePrevention.Clear();

        try
        {
            //Start timing the request
            var stopwatch = Stopwatch.StartNew();
            await DoDiscovery();
            stopwatch.Stop();
            // For example, 5012 ms gives 5.012 seconds.
            var elapsedTotalSeconds = TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds).TotalSeconds;

            // A device answering for two services is counted once per service.
            message = $"Discovery ended. Took {elapsedTotalSeconds}, finding {DiscoveredDevices.Sum(kvp => kvp.Value.Count)} devices.";
            Logger.Log.Information(message);
            //Fire our DevicesDiscoveredEvent with our List of DiscoveredDevices
            FireDevicesDiscoveredEvent();
        }
        catch (Exception ex)
        {
            // When this path runs, DevicesDiscovered is not raised.
            Logger.Log.Fatal(ex, "discovery presence failed!");
        }
    }

    private TimeSpan ScanTime => TimeSpan.FromSeconds(5);

    private async Task DoDiscovery()
    {
        var mdns = new MulticastService();

        // Queries go out once per discovered interface, so each service is queried on every
        // interface found.
        mdns.NetworkInterfaceDiscovered += (_, _) =>
        {
            Services.ForEach(service =>
            {
                mdns.SendQuery(service, type: DnsType.ANY);
            });
        };

        // Only the first PTR, SRV and IPv4 address record of a single message are used, so a
        // message lacking any of them is ignored.
        mdns.AnswerReceived += (_, args) =>
        {
            // Filter our query to PTRRecords...
            var resource = args.Message.Answers.OfType<PTRRecord>();
            // take the first one...
            var serviceRecord = resource.FirstOrDefault();
            // continue if it's not null...
            if (serviceRecord == null)
                return;
            // find the service it matches...
            var service = Services.FirstOrDefault(service => service == serviceRecord.CanonicalName);
            // continue if it's found...
            if (service == null)
                return;
            // find the servce record...
            var srv = args.Message.Answers.OfType<SRVRecord>().FirstOrDefault();
            if (srv == null)
                return;
            // Make sure our IP Address is an IPv4 address
            var ipAddress = args.Message.Answers.OfType<AddressRecord>()
                .Where(record => record.Address.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();
            if (ipAddress == null)
                return;

            // LastSeen uses the full date/time pattern of the current culture, so its text differs
            // between machines.
            var device = new DiscoveredDeviceData
            {
                LastSeen = DateTimeOffset.Now.ToString("F", CultureInfo.CurrentCulture),
                Device =
                {
                    IpAddress = ipAddress.Address,
                    Port = srv.Port,
                    HostName = srv.Target.Labels.First()
                }
            };

            AddDevice(device, service);
        };

        // Start the service discovery process.
        mdns.Start();

        // Stop after we allotted time has past
        await Task.Delay(ScanTime);
        // Answers that arrive after the five-second scan are not recorded.
        mdns.Stop();
    }

    /// <summary>
    /// AddDevice
    /// Handles adding a device and firing a DeviceDiscovery event
    /// </summary>
    /// <param name="device"></param>
    /// <param name="service"></param>
    private void AddDevice(DiscoveredDeviceData device, string service)
    {
        DiscoveredDevices.TryAdd(service, new ConcurrentBag<DiscoveredDeviceData>());

        if (!DuplicatePrevention.Add($"{service}{device.Device.IpAddress}"))
            return;

        DiscoveredDevices[service].Add(device);
        // Raised on the thread that delivered the answer, while scanning is still running.
        FireDeviceDiscoveredEvent(device);
    }

    #endregion Discovery

    #region Events Handling

    /// <summary>
    /// FireDeviceDiscoveredEvent
    /// </summary>
    /// <param name="device"></param>
    private void FireDeviceDiscoveredEvent(DiscoveredDeviceData device)
    {
        var args = new DeviceDiscoveredEventArgs(device);
        DeviceDiscovered?.Invoke(this, args);
    }

    /// <summary>
    /// FireDevicesDiscoveredEvent
    /// </summary>
    private void FireDevicesDiscoveredEvent()
    {
        var args = new DevicesDiscoveredEventArgs(DiscoveredDevices);
        DevicesDiscovered?.Invoke(this, args);
    }

    #endregion Events Handling

    /// <summary>
    /// GetSettings
    /// Returns our discovery settings
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, object> GetSettings()
    {
        var settings = new Dictionary<string, object>();

        // get our network interface details
        var networkAdapters = GetSuitableNetworkInterfacesToSearchOn().Select(networkInterface => 
            new NetworkInterfaceData(networkInterface)).ToList();
        
        settings["AutomaticDiscovery"] = true;
        settings["NetworkAdapters"] = networkAdapters;
        
        return settings;
    }

    /// <summary>
    /// GetSuitableNetworkInterfacesToSearchOn
    /// Returns all the interfaces for multicast support;
    /// </summary>
    /// <returns></returns>
    private List<NetworkInterface> GetSuitableNetworkInterfacesToSearchOn()
    {
        var networkAdapters = new List<NetworkInterface>();
        var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        
        foreach (var networkInterface in networkInterfaces)
        {
            try
            {
                // Kept only if the interface supports multicast, is up, is not loopback and has an
                // IPv4 unicast address.
                if (networkInterface.SupportsMulticast != true)
                    continue;

                if (networkInterface.OperationalStatus != OperationalStatus.Up)
                    continue;

                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;

                var address = networkInterface.GetIPProperties().UnicastAddresses
                    .FirstOrDefault(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork);

                if (address?.Address == null)
                    continue;
            }
            catch (Exception ex)
            {
                // An interface whose properties throw is logged and left out, and the loop carries
                // on with the rest.
                Logger.Log.Error("EXCEPTION: {exception}", ex);
                continue;
            }

            networkAdapters.Add(networkInterface);
        }

        return networkAdapters;
    }
}
