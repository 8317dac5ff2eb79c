/*
 * Asks one discovered device over NATS to describe itself and turns the reply into a
 * DeviceInformation record. GetDeviceInformation builds the address from the discovery data and
 * calls GetDeviceInformationNats. That method sends one request and deserializes the JSON reply.
 * Its fields are then copied into the UniversalDeviceData created from the discovery data. A
 * failed request gives an Error-state record rather than an exception.
 */
using System;
using NATS.Client.Core;
using NATS.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Welvitec.Device.Discovery.Plugin.Information.Workplace;

internal class GetDeviceInformationWorker
{
    private const string NatsDiscoverySubject = "bwp.discover";
    /// <summary>
    /// Seconds, turned into a TimeSpan for the reply wait, so an unresponsive device holds the call
    /// for up to 20 seconds.
    /// </summary>
    private const int NatsTimeout = 20;
    
    public GetDeviceInformationWorker(IndividualLog logger)
    {
        Logger = logger;
    }

    private IndividualLog Logger { get; }

    // Method to get information from a Welvitec Workplace device via NATS
    private async Task<WorkplaceDeviceInformationData?> GetDeviceInformationNats(string natsUrl)
    {
        WorkplaceDeviceInformationData? data = null;
        // A timeout, a connection failure and malformed JSON all land in the catch, which logs and
        // leaves data null; the caller reads null as an unreachable device.
        try
        {
            await using var nc = new NatsClient(natsUrl);
            var requestOptions = new NatsSubOpts { Timeout = TimeSpan.FromSeconds(NatsTimeout) };
            // Sends the int payload 0 to the discovery subject and waits for a single string
            // reply, which is expected to hold the device's JSON description.
            var response = await nc.RequestAsync<int, string>(NatsDiscoverySubject, 0, replyOpts: requestOptions);
            data = JsonConvert.DeserializeObject<WorkplaceDeviceInformationData>(response.Data);
        }
        catch (Exception ex)
        {
            Logger.Log.Error("An error occurred: " + ex.Message);
        }

        return data;
    }

    public async Task<DeviceInformation?> GetDeviceInformation(DiscoveryDeviceData discoveryDeviceData)
    {
        if (discoveryDeviceData == null) Logger.Log.Error("DiscoveryDeviceData is null");
        if (discoveryDeviceData.IpAddress == null) Logger.Log.Error("IpAddress is null");
        if (discoveryDeviceData.Port == 0) Logger.Log.Error("Port is invalid");

        UniversalDeviceData universalDeviceData = new UniversalDeviceData
        {
            HostName = discoveryDeviceData.HostName,
            IpAddress = discoveryDeviceData.IpAddress
        };

        var deviceInformation = await GetDeviceInformationNats($"{discoveryDeviceData.IpAddress}:{discoveryDeviceData.Port}");

        // On failure only the host name and IP address are known, so the record carries the Error
        // state and no model.
        if (deviceInformation == null)
        {
            var deviceInformationError = new DeviceInformation
            {
                State = DeviceState.Error,
                DeviceModel = null,
                UniversalData = universalDeviceData
            };

            return deviceInformationError;
        }

        DeviceInformation information = new DeviceInformation
        {
            UniversalData = universalDeviceData,
            State = DeviceState.Available, 
            DeviceModel = deviceInformation
        };

        // UniversalData is the same object as universalDeviceData, so these assignments fill in
        // that record directly.
        information.UniversalData.SerialNumber = deviceInformation.SerialNumber;
        information.UniversalData.Model = deviceInformation.ModelName;
        information.UniversalData.ProductFamily = deviceInformation.ProductFamily;
        // Version.TryParse needs two to four numeric parts, so "1.2.3" parses, while "1" or "v1.2"
        // fails and is stored as 0.0.
        if (Version.TryParse(deviceInformation.FirmwareVersion, out var result))
        {
            information.UniversalData.FirmwareVersion = result;
        }
        else
        {
            Logger.Log.Error("Failed to parse FirmwareVersion");
            information.UniversalData.FirmwareVersion = new Version(0, 0);
        }

        return information;
    }
}
