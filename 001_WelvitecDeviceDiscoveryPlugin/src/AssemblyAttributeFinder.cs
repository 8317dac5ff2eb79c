using System.Linq;
using System.Reflection;

namespace Welvitec.Device.Discovery.Plugin;

/// <summary>
/// Reads assembly-level attributes from the assembly that declares the given type, not from the
/// calling assembly.
/// </summary>
public class AssemblyAttributeFinder
{
  public AssemblyAttributeFinder(Type type)
  {
    Type = type;
  }

  public Type Type { get; }

  public string GetProductName()
  {
    var productAttributes = Type.Assembly
                                .GetCustomAttributes()
                                .OfType<AssemblyProductAttribute>()
                                .ToList();

    // Zero or several product attributes both yield an empty string rather than picking one or
    // throwing.
    return productAttributes.Count != 1 ? string.Empty : productAttributes.First().Product;
  }

  public string GetDescription()
  {
    var descriptionAttributes = Type.Assembly
                                    .GetCustomAttributes()
                                    .OfType<AssemblyDescriptionAttribute>()
                                    .ToList();

    return descriptionAttributes.Count != 1 ? string.Empty : descriptionAttributes.First().Description;
  }

  public string GetVersion()
  {
    var versionAttributes = Type.Assembly
                                .GetCustomAttributes()
                                .OfType<AssemblyVersionAttribute>()
                                .ToList();

    // The compiler usually turns the version setting into assembly metadata, not an attribute, so
    // this often returns empty.
    return versionAttributes.Count != 1 ? string.Empty : versionAttributes.First().Version;
  }

  public string GetFileVersion()
  {
    var fileVersionAttributes = Type.Assembly
                                    .GetCustomAttributes()
                                    .OfType<AssemblyFileVersionAttribute>()
                                    .ToList();

    return fileVersionAttributes.Count != 1 ? string.Empty : fileVersionAttributes.First().Version;
  }

  /// <summary>
  /// Prefers the assembly version and falls back to the file version; empty only when neither is
  /// present exactly once.
  /// </summary>
  public string GetAVersion()
  {
    var versionAttributes = Type.Assembly
                                .GetCustomAttributes()
                                .OfType<AssemblyVersionAttribute>()
                                .ToList();

    if (versionAttributes.Count == 1)
    {
      return versionAttributes.First().Version;
    }

    var fileVersionAttributes = Type.Assembly
                                    .GetCustomAttributes()
                                    .OfType<AssemblyFileVersionAttribute>()
                                    .ToList();

    return fileVersionAttributes.Count != 1 ? string.Empty : fileVersionAttributes.First().Version;
  }
}
