using System.Reflection;
using Welvitec.Device.Discovery.Plugin;

namespace Welvitec.Tests;

/// <summary>
/// Creates a plugin as a host does: the class in its assembly that implements the interface.
/// </summary>
internal static class Plugins
{
    public static T Create<T>(string assemblyName)
    {
        var assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, assemblyName + ".dll"));
        return (T)Activator.CreateInstance(assembly.GetTypes().Single(type => typeof(T).IsAssignableFrom(type)))!;
    }

    /// <summary>
    /// Runs start, then stop, and gives what they wrote to the plugin's daily log.
    /// </summary>
    public static string StartAndStopLog(ISupportStartAndStop plugin, string product, string logName)
    {
        var path = LogFiles.Daily(product, logName);
        var before = File.Exists(path) ? new FileInfo(path).Length : 0;
        plugin.Start();
        plugin.Stop();
        return LogFiles.Read(path)[(int)before..];
    }
}
