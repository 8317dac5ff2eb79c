/*
 * Builds a private Serilog logger held in the instance Log property rather than the global static
 * one. It writes a single daily-rolling file, ProductName.log under CommonApplicationData,
 * CompanyName, ProductName and Logs, with no console sink and no user file. StopLogging calls the
 * base stop first and then disposes that logger.
 */
using System;
using System.Globalization;
using System.IO;
using Serilog;
using Serilog.Events;

namespace Welvitec.Logging;
public class OwnLog(string companyName, string productName, string productVersion) : BaseLog(companyName, productName, productVersion)
{
    /// <summary>
    /// Inside this class the name Log resolves to this property, so the header methods write to the
    /// private logger, not Serilog's static Log class; it is null until StartLogging runs.
    /// </summary>
    public ILogger Log { get; protected set; }

    public override void StartLogging(bool enableUserLog = false)
    {
        var commonDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var baseDirectory = Path.Combine(commonDirectory, CompanyName, ProductName);
        var logFilesDirectory = Path.Combine(baseDirectory, "Logs");

        var logFilesLocation = Path.Combine(logFilesDirectory, ProductName + ".log");

        LoggerConfiguration baseLogger = new();

        SetMinimumLevel(baseLogger);

        baseLogger.WriteTo.Logger(logger =>
        {
            _ = logger.WriteTo.File(path:logFilesLocation,
                               shared: false,
                               outputTemplate: "{Timestamp:o} [{Level}] {Message:lj}{NewLine}{Exception}",
                               formatProvider:CultureInfo.CurrentCulture,
                               fileSizeLimitBytes:1024 * 1024 * 1024, // 1GB
                               rollOnFileSizeLimit: true,
                               rollingInterval: RollingInterval.Day,
                               retainedFileCountLimit: 7);
        });

        // Set before base.StartLogging so the logger exists for anything the base start writes.
        Log = baseLogger.CreateLogger();

        base.StartLogging();
    }

    public override void StopLogging()
    {
        base.StopLogging();
        // The pattern check is false while Log is still null, so stopping without a prior start
        // does not throw here.
        if(Log is IDisposable d) d.Dispose();
    }

    protected override void WriteStartHeader()
    {
        Log.Information("");
        Log.Information(new string('*', 90));
        Log.Information("Starting {Name} v{Version} on {when}", ProductName, ProductVersion, DateTimeOffset.Now.ToString(formatProvider:CultureInfo.CurrentCulture));
    }

    protected override void WriteEndHeader()
    {
        Log.Information("Ending {Name} v{Version} on {when}", ProductName, ProductVersion, DateTimeOffset.Now.ToString(formatProvider:CultureInfo.CurrentCulture));
        Log.Information(new string('*', 90));
    }
}
