/*
 * Exposes a single read-only discovery service name string.
 */
namespace Welvitec.Device.Discovery.Plugin;

public interface IProvideDiscoveryServiceName
{
  string DiscoveryServiceName { get; }
}
