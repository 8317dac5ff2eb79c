namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Plugin packages can provide this or not
/// </summary>
public interface ISupportStartAndStop
{
  /// <summary>
  /// Starts the plugin background processing work
  /// </summary>
  /// <returns></returns>
  bool Start();
  /// <summary>
  /// Stops the pluging background processing work this was started with
  /// </summary>
  /// <returns></returns>
  bool Stop();
}
