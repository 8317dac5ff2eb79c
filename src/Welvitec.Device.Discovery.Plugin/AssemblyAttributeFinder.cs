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
    // The compiler turns the version setting into the assembly's name, not an attribute, so it is
    // read from there.
    return Type.Assembly.GetName().Version?.ToString() ?? string.Empty;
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
  /// Prefers the assembly version and falls back to the file version; empty only when the assembly
  /// has no version and no single file version.
  /// </summary>
  public string GetAVersion()
  {
    var version = GetVersion();

    if (version != string.Empty)
    {
      return version;
    }

    var fileVersionAttributes = Type.Assembly
                                    .GetCustomAttributes()
                                    .OfType<AssemblyFileVersionAttribute>()
                                    .ToList();

    return fileVersionAttributes.Count != 1 ? string.Empty : fileVersionAttributes.First().Version;
  }
}
