/*
 * Loads each matching plugin assembly beside the host, creates every type that discovers devices
 * or provides information, and starts them all. Each discoverer gets the service names of all
 * informers. It prints each device as it is found and hands each finished batch to the informers
 * of the same service. Afterwards the settings of every plugin are printed and all plugins are
 * stopped.
 */
using System.Reflection;
using Welvitec.Device.Discovery.Plugin;

// A host: finds the plugins beside it, discovers devices, prints their information and the settings.
var plugins = Directory.GetFiles(AppContext.BaseDirectory, "Welvitec.Device.Discovery.Plugin.*.dll")
    .SelectMany(path => Assembly.LoadFrom(path).GetTypes())
    .Where(type => typeof(IProvideDeviceDiscovery).IsAssignableFrom(type) || typeof(IProvideDeviceInformation).IsAssignableFrom(type))
    .Select(type => (ISupportStartAndStop)Activator.CreateInstance(type)!)
    .ToList();
var discoverers = plugins.OfType<IProvideDeviceDiscovery>().ToList();
var informers = plugins.OfType<IProvideDeviceInformation>().ToList();

plugins.ForEach(plugin => plugin.Start());

foreach (var discoverer in discoverers)
{
    // Lists every informer's service name, so discovery looks only for devices that some informer
    // can query.
    discoverer.Services.AddRange(informers.Select(informer => informer.DiscoveryServiceName));
    discoverer.DeviceDiscovered += (_, args) => Console.WriteLine($"Found: {Json.Convert(args.DeviceDataDiscovered)}");
    discoverer.DevicesDiscovered += (_, args) =>
    {
        foreach (var (service, devices) in args.DiscoveredDevices)
        {
            foreach (var informer in informers.Where(informer => informer.DiscoveryServiceName == service))
            {
                // The handler is a plain lambda, so it waits on the task synchronously before
                // printing the results.
                var information = informer.GetInformation(devices.Select(device => device.Device).ToList()).GetAwaiter().GetResult();
                information.ForEach(item => Console.WriteLine($"Information: {Json.Convert(item)}"));
            }
        }
    };
    await discoverer.Discover();
}

foreach (var plugin in plugins.Cast<IProvideSettings>())
{
    Console.WriteLine($"Settings of {plugin.SettingsProvider}: {Json.Convert(plugin.GetSettings())}");
}

plugins.ForEach(plugin => plugin.Stop());
