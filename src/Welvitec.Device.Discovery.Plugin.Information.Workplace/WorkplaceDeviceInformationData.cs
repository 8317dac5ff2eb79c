/*
 * Describes the JSON reply a device sends to the discovery request. Json.NET fills these
 * properties by matching names. The worker copies the serial number, model, family and firmware
 * string into the universal record.
 */
using System.Collections.Generic;

namespace Welvitec.Device.Discovery.Plugin.Information.Workplace;

public class WorkplaceDeviceInformationData
{
    public string FirmwareVersion { get; set; }
    public string SerialNumber { get; set; }
    public string ModelName { get; set; }
    public string ProductFamily { get; set; }
    public Dictionary<string,bool> Capabilities { get; set; }

    public WorkplaceInformation WorkplaceInformation { get; set; }
}

public class WorkplaceInformation
{
    public string DeviceId { get; set; }
    public string OrgId { get; set; }
    public string LocationId { get; set; }
    
}
