namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Plugin code typically provides settings.  This returns the settings and the provider name for grouping.
/// </summary>
public interface IProvideSettings
{
  /// <summary>
  /// Name of the settings provider which typically maps a device_configuration section in the app settings.
  /// </summary>
  string SettingsProvider { get; }
  /// <summary>
  /// Plugin should return a list of settings used by the plugin.
  /// </summary>
  /// <returns></returns>
  Dictionary<string, object?> GetSettings();
}
