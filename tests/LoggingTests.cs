/*
 * Runs ApplicationLog, OwnLog and CombinedLog against real files. Each test empties the product's
 * log folder, starts a log, writes through it and stops it. Only then does it read the daily file
 * and match header lines, levels and which file each message reached.
 */
using Serilog;
using Serilog.Events;
using Welvitec.Logging;

namespace Welvitec.Tests;

/// <summary>
/// ApplicationLog and CombinedLog use Serilog's global Log.Logger, so these run one at a time.
/// </summary>
[CollectionDefinition(nameof(GlobalLog), DisableParallelization = true)]
public class GlobalLog;

[Collection(nameof(GlobalLog))]
public class LoggingTests
{
    private const string Product = "Welvitec.Tests.Logging";

    private static string Daily(string name) => LogFiles.Read(LogFiles.Daily(Product, name));

    [Fact]
    public void ApplicationLogWritesHeadersAndMessagesToOneFile()
    {
        LogFiles.Fresh(Product);
        // Without the user log, the application log writes one file named after the product.
        var log = new ApplicationLog("Welvitec", Product, "1.2.3");

        log.StartLogging();
        Log.Information("application message");
        log.StopLogging();

        // Unlike IndividualLog, the header names the product without quotes.
        Assert.Matches(@"Starting Welvitec\.Tests\.Logging v1\.2\.3 on .*\n.*application message\n.*Ending Welvitec\.Tests\.Logging v1\.2\.3", Daily(Product));
    }

    [Fact]
    public void UserLogTakesInformationOnlyAndMinimumLevelHoldsForBoth()
    {
        LogFiles.Fresh(Product);
        var log = new ApplicationLog("Welvitec", Product, "1.2.3");
        // With the user log on, output splits into two files whose names add Dev and User to the
        // product.
        log.StartLogging(enableUserLog: true);
        Log.Debug("debug message");
        Log.Information("information message");
        Log.Warning("warning message");
        log.StopLogging();
        // Set while stopped; the second StartLogging picks it up, so Information is dropped from
        // both files.
        log.MinimumLevel = LogEventLevel.Warning;
        log.StartLogging(enableUserLog: true);
        Log.Information("hidden message");
        log.StopLogging();

        var dev = Daily(Product + "Dev");
        var user = Daily(Product + "User");
        Assert.Contains("[Debug] debug message", dev);
        Assert.Contains("[Information] information message", dev);
        Assert.Contains("[Warning] warning message", dev);
        // A user log line is one field without spaces followed by the message, with no level tag.
        Assert.Matches(@"^\S+ information message$", user.Split('\n').Single(line => line.Contains("information message")));
        Assert.DoesNotContain("debug message", user);
        Assert.DoesNotContain("warning message", user);
        Assert.DoesNotContain("hidden message", dev + user);
    }

    [Fact]
    public void OwnLogWritesItsOwnFileAndLeavesTheGlobalLoggerAlone()
    {
        LogFiles.Fresh(Product);
        // Held so that the assertion below can compare the global logger by reference.
        var global = Log.Logger;
        var log = new OwnLog("Welvitec", Product, "1.2.3");

        log.StartLogging();
        log.Log.Information("own message");
        log.StopLogging();

        Assert.Same(global, Log.Logger);
        Assert.Matches(@"Starting Welvitec\.Tests\.Logging v1\.2\.3 on .*\n.*own message\n.*Ending ", Daily(Product));
    }

    [Fact]
    public void CombinedLogWritesToTheGlobalLogAndTheGivenOne()
    {
        LogFiles.Fresh(Product);
        LogFiles.Fresh(Product + "Own");
        var global = new ApplicationLog("Welvitec", Product, "1.2.3");
        var own = new OwnLog("Welvitec", Product + "Own", "1.2.3");
        global.StartLogging();
        own.StartLogging();

        new CombinedLog(own.Log).Warning("combined message");
        // With a null log, CombinedLog writes to the global logger only.
        new CombinedLog(null!).Warning("global only message");
        own.StopLogging();
        global.StopLogging();

        // OwnLog's file is named after its own product, here Product plus Own, inside that
        // product's folder.
        var ownText = LogFiles.Read(LogFiles.Daily(Product + "Own", Product + "Own"));
        Assert.Contains("combined message", Daily(Product));
        Assert.Contains("global only message", Daily(Product));
        Assert.Contains("combined message", ownText);
        Assert.DoesNotContain("global only message", ownText);
    }
}
