/*
 * Discovery plugin that collects device information through GetDeviceInformationWorker, either for
 * one device or for a batch. It raises DeviceInformationProvided for each result. Start creates
 * the logger that every worker receives, so it must run before GetInformation or Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welvitec.Device.Discovery.Plugin.Information.Workplace;

internal sealed class WorkplaceDeviceInformationProvider : IProvideDeviceInformation, IProvideId, IProvideSettings, ISupportStartAndStop, IProvideDiscoveryServiceName
{
    public WorkplaceDeviceInformationProvider()
    {
        // Parses a fixed literal, so the provider keeps the same Id on every run.
        _ = Guid.TryParse("22E7C332-DC4E-4093-88BA-6988E10E8B0D", out var guid);
        Id = guid;
    }

    public event EventHandler<DeviceInformationProvidedEventArgs>? DeviceInformationProvided;
    public Guid Id { get; }

    public string Name
    {
        get
        {
            return "Workplace-NATS";
        }
    }
    
    public string DiscoveryServiceName
    {
        get
        {
            return "_welvitec-wpdiscovery._tcp.local";
        }
    }

    public string SettingsProvider
    {
        get
        {
            // Name has no spaces, so this returns "Workplace-NATS" unchanged.
            return Name.Replace(" ", "");
        }
    }

    public bool Start()
    {
        AssemblyAttributeFinder reader = new AssemblyAttributeFinder(GetType());
        string productName = reader.GetProductName();
        string version = reader.GetAVersion();
        string description = reader.GetDescription();

        // The only place Logger is assigned; until Start runs it stays null.
        Logger = new IndividualLog("Welvitec", productName, version, description, "Information(Workplace)-");
        Logger.StartLogging();
        return true;
    }

    public bool Stop()
    {
        Logger.StopLogging();
        return true;
    }

    public async Task<DeviceInformation> GetInformation(DiscoveryDeviceData discoveryDeviceData)
    {
        GetDeviceInformationWorker worker = new GetDeviceInformationWorker(Logger);

        DeviceInformation information = await worker.GetDeviceInformation(discoveryDeviceData);

        // Subscribers receive the event before the caller receives the returned value, and
        // Error-state records are reported too.
        FireDeviceInformationProvidedEvent(information);
        return information;
    }

    public async Task<List<DeviceInformation>> GetInformation(List<DiscoveryDeviceData> data)
    {
        GetDeviceInformationWorker worker = new GetDeviceInformationWorker(Logger);

        // Queries every device concurrently with one shared worker. WhenAll keeps input order, so
        // results[i] belongs to data[i].
        var results = await Task.WhenAll(data.Select(worker.GetDeviceInformation));

        // Events fire only after every request has finished, in input order rather than completion
        // order.
        foreach (var result in results)
        {
            FireDeviceInformationProvidedEvent(result!);
        }
        List<DeviceInformation> list = new List<DeviceInformation>(results.Length);
        list.AddRange(results!);
        return list;
    }

    private IndividualLog Logger { get; set; }

    private void FireDeviceInformationProvidedEvent(DeviceInformation information)
    {
        var e = new DeviceInformationProvidedEventArgs(information);
        DeviceInformationProvided?.Invoke(this, e);
    }

    public Dictionary<string, object> GetSettings()
    {
        // The provider exposes no settings, so callers always get an empty dictionary.
        return new Dictionary<string, object>();
    }
}
