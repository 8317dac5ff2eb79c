/*
 * Configures Serilog's global static logger with an optional console sink, a daily-rolling main
 * file and, on request, a second file that keeps only Information events. StartLogging builds the
 * configuration, installs it as Log.Logger and then calls the base start. StopLogging calls the
 * base stop and then flushes and closes the global logger, and the header methods write separator
 * lines through it.
 */
using System;
using System.Globalization;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace Welvitec.Logging;
public class ApplicationLog(string companyName, string productName, string productVersion) : BaseLog(companyName, productName, productVersion)
{
    /// <summary>
    /// Files go under CommonApplicationData, then CompanyName, ProductName and Logs; for
    /// ProductName Foo the main file is Foo.log, or FooDev.log when enableUserLog is true, with
    /// FooUser.log beside it.
    /// </summary>
    public override void StartLogging(bool enableUserLog = false)
    {
        var commonDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var baseDirectory = Path.Combine(commonDirectory, CompanyName, ProductName);
        var logFilesDirectory = Path.Combine(baseDirectory, "Logs");

        var devLogFilesLocation = Path.Combine(logFilesDirectory, ProductName + (enableUserLog ? "Dev.log" : ".log"));

        LoggerConfiguration baseLogger = new();

        SetMinimumLevel(baseLogger);

        if (WriteToConsole)
        {
            baseLogger.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}", formatProvider:CultureInfo.CurrentCulture);
        }

        // Dev log file
        baseLogger.WriteTo.Logger(devLogger =>
        {
            // The file rolls daily and also on reaching 1 GB, keeping the newest 7 files; Serilog
            // adds the period to the file name.
            _ = devLogger.WriteTo.File(path:devLogFilesLocation,
                               shared: false,
                               outputTemplate: "{Timestamp:o} [{Level}] {Message:lj}{NewLine}{Exception}",
                               formatProvider:CultureInfo.CurrentCulture,
                               fileSizeLimitBytes:1024 * 1024 * 1024, // 1GB
                               rollOnFileSizeLimit: true,
                               rollingInterval: RollingInterval.Day,
                               retainedFileCountLimit: 7);
        });

        // User log file
        if (enableUserLog)
        {
            var logFilesLocation = Path.Combine(logFilesDirectory, ProductName + "User.log");
            baseLogger.WriteTo.Logger(userLogger =>
            {
                // Only events at exactly Information level reach this file, so warnings and errors
                // go only to the main file.
                _ = userLogger.Filter.ByIncludingOnly(p => p.Level == LogEventLevel.Information).WriteTo.File(path:logFilesLocation,
                                   shared: false,
                                   outputTemplate: "{Timestamp:o} {Message:lj}{NewLine}{Exception}",
                                   formatProvider:CultureInfo.CurrentCulture,
                                   fileSizeLimitBytes:1024 * 1024 * 1024, // 1GB
                                   rollOnFileSizeLimit: true,
                                   rollingInterval: RollingInterval.Day,
                                   retainedFileCountLimit: 7);
            });
        }

        // Assigned before base.StartLogging so anything logged from there goes through these
        // sinks.
        Log.Logger = baseLogger.CreateLogger();

        base.StartLogging();
    }

    public override void StopLogging()
    {
        // The base stop runs while the logger is still open, so anything it logs is flushed before
        // CloseAndFlush disposes the sinks.
        base.StopLogging();
        Log.CloseAndFlush();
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
