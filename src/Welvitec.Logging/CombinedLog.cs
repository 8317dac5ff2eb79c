using Serilog;

namespace Welvitec.Logging;

/// <summary>
/// As a struct, a copy keeps its own reference to the user logger; assigning ownLog afterwards in
/// one copy would not affect others.
/// </summary>
public struct CombinedLog
{
  /// <summary>
  /// Null means no user log; every method then writes only to the global log.
  /// </summary>
  private ILogger ownLog;

  public CombinedLog(ILogger ownLog)
  {
    this.ownLog = ownLog;
  }

  /// <summary>
  /// Log verbose messages into both global log and user log if enabled
  /// To log explicitly user message, use log.OwnLog.Verbose("custom message");
  /// </summary>
  /// <param name="mesg"></param>
  public void Verbose(string mesg)
  {
    // The global log is written first and always, whether or not a user log exists.
    Log.Verbose(mesg);
    // The null check lets a CombinedLog built with a null logger, or by default(CombinedLog),
    // write only to the global log.
    ownLog?.Verbose(mesg);
  }

  /// <summary>
  /// Log debug messages into both global log and user log if enabled
  /// To log explicitly user message, use log.OwnLog.Debug("custom message");
  /// </summary>
  /// <param name="mesg"></param>
  public void Debug(string mesg)
  {
    Log.Debug(mesg);
    ownLog?.Debug(mesg);
  }
  /// <summary>
  /// Log information into both global log and user log if enabled
  /// To log explicitly user message, use log.OwnLog.Information("custom message");
  /// </summary>
  /// <param name="mesg"></param>
  public void Information(string mesg)
  {
    Log.Information(mesg);
    ownLog?.Information(mesg);
  }

  /// <summary>
  /// Log a warnin into both global log and user log if enabled
  /// To log explicitly user message, use log.OwnLog.Warning("custom message");
  /// </summary>
  /// <param name="mesg"></param>
  public void Warning(string mesg)
  {
    Log.Warning(mesg);
    ownLog?.Warning(mesg);
  }

  /// <summary>
  /// Log an error into both global log and user log if enabled
  /// To log explicitly user message, use log.OwnLog.Error("custom message");
  /// </summary>
  /// <param name="mesg"></param>
  public void Error(string mesg)
  {
    Log.Error(mesg);
    ownLog?.Error(mesg);
  }

  /// <summary>
  /// Log a fatal error into both global log and user log if enabled
  /// To log explicitly user message, use log.OwnLog.Fatal("custom message");
  /// </summary>
  /// <param name="mesg"></param>
  public void Fatal(string mesg)
  {
    Log.Fatal(mesg);
    ownLog?.Fatal(mesg);
  }
}
