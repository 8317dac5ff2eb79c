/*
 * Sets up Serilog logging for a plugin. BaseLog keeps the identity strings and the sink switches,
 * and IndividualLog builds a logger that writes to debug output, the console and a daily rolling
 * file. StartLogging must run before anything uses Log, since Log is only assigned there; it then
 * writes a start banner. StopLogging writes an end banner and then disposes the logger.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using Serilog;
using Serilog.Events;

namespace Welvitec.Device.Discovery.Plugin;

public abstract class BaseLog : ISupportLogging
{
  /// <summary>
  /// Stores the values as given; CompanyName and ProductName later become folder names in the log
  /// path, and LogName becomes the file name.
  /// </summary>
  protected BaseLog(string companyName, string productName, string productVersion, string logDescription, string logName)
  {
    CompanyName = companyName;
    ProductName = productName;
    ProductVersion = productVersion;
    LogDescription = logDescription;
    LogName = logName;
  }

  public ILogger Log { get; set; } = null!;
  public LogEventLevel MinimumLevel { get; set; }
  /// <summary>
  /// Both sinks are on by default; the file sink in IndividualLog has no switch and is always
  /// added.
  /// </summary>
  public bool WriteToDebug { get; set; } = true;
  public bool WriteToConsole { get; set; } = true;

  protected string CompanyName { get; }
  protected string ProductName { get; }
  protected string ProductVersion { get; }
  protected string LogDescription { get; }
  protected string LogName { get; }


  public virtual void StartLogging()
  {
    WriteStartHeader();
  }

  public virtual void StopLogging()
  {
    WriteEndHeader();
  }

  /// <summary>
  /// Copies MinimumLevel onto the configuration; each of the six Serilog levels has its own case,
  /// so the switch needs no default.
  /// </summary>
  protected void SetMinimumLevel(LoggerConfiguration newLoggerConfig)
  {
    switch(MinimumLevel)
    {
      case LogEventLevel.Verbose:
      {
        newLoggerConfig.MinimumLevel.Verbose();
        break;
      }

      case LogEventLevel.Debug:
      {
        newLoggerConfig.MinimumLevel.Debug();
        break;
      }

      case LogEventLevel.Information:
      {
        newLoggerConfig.MinimumLevel.Information();
        break;
      }
      case LogEventLevel.Warning:
      {
        newLoggerConfig.MinimumLevel.Warning();
        break;
      }
      case LogEventLevel.Error:
      {
        newLoggerConfig.MinimumLevel.Error();
        break;
      }
      case LogEventLevel.Fatal:
      {
        newLoggerConfig.MinimumLevel.Fatal();
        break;
      }
    }
  }

  protected virtual void WriteStartHeader()
  {
  }

  protected virtual void WriteEndHeader()
  {
  }

  /// <summary>
  /// Returns only the base folder; IndividualLog appends the company, product and Logs folders
  /// below it.
  /// </summary>
  protected static string GetLogFilePath()
  {
    var isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    var isMac = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

    string userPath;
    if(isWindows || RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
    {
      // On Windows and Linux this is the machine-wide data folder, so logs are shared across users.
      userPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    }
    else if(isMac)
    {
      userPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
    else
    {
      // Any platform other than Windows, Linux or macOS throws here, so StartLogging fails there.
      throw new PlatformNotSupportedException("This platform is not supported.");
    }

    return userPath;
  }
}

public class IndividualLog : BaseLog
{
  public IndividualLog(string companyName, string productName, string productVersion, string logDescription, string logName) : base(companyName, productName, productVersion, logDescription, logName)
  {
  }

  public override void StartLogging()
  {
    // For example, on Windows with company A, product B and log name C, this gives the common data
    // folder followed by A\B\Logs\C.log.
    var logFilePath = Path.Combine(Path.Combine(GetLogFilePath(), CompanyName, ProductName, "Logs"), LogName + ".log");

    var newLoggerConfig = new LoggerConfiguration();

    newLoggerConfig.Enrich.FromLogContext();

    // MinimumLevel applies here; it is Verbose unless set.
    SetMinimumLevel(newLoggerConfig);

    if(WriteToDebug)
      newLoggerConfig.WriteTo.Debug(formatProvider: CultureInfo.CurrentCulture);
    if(WriteToConsole)
      newLoggerConfig.WriteTo.Console();
    // The daily rolling interval makes Serilog put the day into each file name, and only the seven
    // newest files are kept.
    newLoggerConfig.WriteTo.File(logFilePath,
                                 outputTemplate: "{Timestamp:o} [{Level}] {Message:lj}{NewLine}{Exception}",
                                 formatProvider: CultureInfo.CurrentCulture,
                                 rollingInterval: RollingInterval.Day,
                                 retainedFileCountLimit: 7);

    Log = newLoggerConfig.CreateLogger();

    // Called last because the start banner needs Log, which is assigned just above.
    base.StartLogging();
  }

  public override void StopLogging()
  {
    // The end banner goes first so it is written before the logger is disposed; calling this
    // before StartLogging fails because Log is still null.
    base.StopLogging();
    if(Log is IDisposable disposable) disposable.Dispose();
  }

  protected override void WriteStartHeader()
  {
    // A blank line and then 90 asterisks separate runs that append to the same day's file.
    Log.Information("");
    Log.Information(new string('*', 90));
    Log.Information("Starting '{Description}' v{Version} on {when}", LogDescription, ProductVersion, DateTimeOffset.Now.ToString(CultureInfo.CurrentCulture));
  }

  protected override void WriteEndHeader()
  {
    Log.Information("Ending '{Description}' v{Version} on {when}", LogDescription, ProductVersion, DateTimeOffset.Now.ToString(CultureInfo.CurrentCulture));
    Log.Information(new string('*', 90));
  }
}
