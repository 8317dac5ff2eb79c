/*
 * Contract for a settable Serilog logger plus start and stop calls.
 */
using Serilog;

namespace Welvitec.Device.Discovery.Plugin;

public interface ISupportLogging
{
  public ILogger Log { get; set; }
  public void StartLogging();
  public void StopLogging();
}
