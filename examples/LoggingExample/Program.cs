using Welvitec.Logging;

// Logs as a product would: the global application log with its user log, and a log of its own beside it.
var applicationLog = new ApplicationLog("Welvitec", "LoggingExample", "1.0.0") { WriteToConsole = true };
applicationLog.StartLogging(enableUserLog: true);
var ownLog = new OwnLog("Welvitec", "LoggingExample", "1.0.0");
ownLog.StartLogging();

var log = new CombinedLog(ownLog.Log);
log.Information("This information goes to the dev, user and own logs.");
log.Warning("This warning goes to the dev and own logs.");

ownLog.StopLogging();
applicationLog.StopLogging();
Console.WriteLine($"Logs: {Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Welvitec", "LoggingExample", "Logs")}");
