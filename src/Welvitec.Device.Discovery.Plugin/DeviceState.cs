/*
 * States a device can be reported in; Unknown is the default value.
 */
namespace Welvitec.Device.Discovery.Plugin;

public enum DeviceState
{
  Unknown,
  New,
  Present,
  Missing,
  NotResponding,
  BadData,
  Error,
  Available
}
