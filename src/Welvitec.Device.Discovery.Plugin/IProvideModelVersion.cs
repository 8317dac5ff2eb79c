namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Lets consumers check the model shape before reading its fields.
/// </summary>
public interface IProvideModelVersion
{
  /// <summary>
  /// Returns the version of the model
  /// </summary>
  Version ModelVersion { get; }
}
