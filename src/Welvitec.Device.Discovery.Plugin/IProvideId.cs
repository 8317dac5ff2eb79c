/*
 * Identity contract: a Guid id and a name, both read-only.
 */
namespace Welvitec.Device.Discovery.Plugin;

public interface IProvideId
{
  Guid Id { get; }
  string Name { get; }
}
