using Serilog;
namespace Welvitec.Logging;
/// <summary>
/// Holds product identity and output switches; subclasses build the actual logger configuration.
/// </summary>
public abstract class BaseLog
{
    public bool WriteToDebug { get; set; } = true;
    protected BaseLog(string companyName, string productName, string productVersion)
    {
        CompanyName = companyName;
        ProductName = productName;
        ProductVersion = productVersion;
    }
    /// <summary>
    /// Defaults to Verbose, the zero enum value, so every message is kept unless a lower bound is
    /// set.
    /// </summary>
    public Serilog.Events.LogEventLevel MinimumLevel { get; set; }

    public bool WriteToConsole { get; set; }
    /// <summary>
    /// Enable logging either into the console or into a file.
    /// </summary>
    /// <param name="enableUserLog"></param>
    public virtual void StartLogging(bool enableUserLog = false)
    {
      // Subclasses that override this should call the base so the start header is still written.
      WriteStartHeader();
    }

    /// <summary>
    /// Stop logging either into the console or into a file.
    /// </summary>
    public virtual void StopLogging()
    {
      // Subclasses that override this should call the base so the end header is still written.
      WriteEndHeader();
    }

    protected string CompanyName { get; }
    protected string ProductName { get; }
    protected string ProductVersion { get; }

    /// <summary>
    /// Sets the lowest log level that will be stored.
    /// </summary>
    /// <param name="newLoggerConfig"></param>
    protected void SetMinimumLevel(LoggerConfiguration newLoggerConfig)
    {
        // The switch calls the matching MinimumLevel method on the configuration; any value
        // outside the six named levels hits default and leaves the configuration's own minimum
        // unchanged.
        switch (MinimumLevel)
        {
            // For Logging verbose=0, debug=1,information=2,warning=3,error=4,fatal=5
            case Serilog.Events.LogEventLevel.Verbose:
                newLoggerConfig.MinimumLevel.Verbose();
                break;
            case Serilog.Events.LogEventLevel.Debug:
                newLoggerConfig.MinimumLevel.Debug();
                break;
            case Serilog.Events.LogEventLevel.Information:
                newLoggerConfig.MinimumLevel.Information();
                break;
            case Serilog.Events.LogEventLevel.Warning:
                newLoggerConfig.MinimumLevel.Warning();
                break;
            case Serilog.Events.LogEventLevel.Error:
                newLoggerConfig.MinimumLevel.Error();
                break;
            case Serilog.Events.LogEventLevel.Fatal:
                newLoggerConfig.MinimumLevel.Fatal();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called when a log session starts.
    /// </summary>
    protected virtual void WriteStartHeader()
    {
    }

    /// <summary>
    /// Called when a log session ends.
    /// </summary>
    protected virtual void WriteEndHeader()
    {
    }
}
