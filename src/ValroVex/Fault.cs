using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Text;
using ValroVex.OS;

namespace ValroVex
{
  /// <summary>
  /// Gestione errori: ambiti (per thread, annidati) che stabiliscono cosa fare delle eccezioni catturate
  /// (nulla, messaggio, registro eventi, rilancio) e traccia di debug.
  /// </summary>
  internal sealed class Fault : IDisposable, _IFault
  {
    [ThreadStatic] private static Fault s_current;
    [ThreadStatic] private static Exception s_caught;
    [ThreadStatic] private static string s_session;
    [ThreadStatic] private static Chrono s_chrono;
    private static FaultDebugLog s_debugLog = FaultDebugLog.None;
    private static DebugLog s_log;
    private const string DataKey = "ValroVex.Fault.Data";

    private readonly Fault m_previous;
    private bool m_disposed;

    public Fault(FaultActions actions, FaultSeverity severity = FaultSeverity.Warning)
    {
      m_previous = s_current;
      s_current = this;
      SetActions(actions, severity);
    }

    public FaultActions Actions { get; private set; }

    public FaultSeverity Severity { get; private set; }

    public void SetActions(FaultActions actions, FaultSeverity severity = FaultSeverity.Warning)
    {
      Actions = actions;
      Severity = severity;
    }

    /// <summary>Chiude l'ambito e ripristina quello precedente.</summary>
    public void Dispose()
    {
      if (m_disposed) return;
      m_disposed = true;
      if (ReferenceEquals(s_current, this)) s_current = m_previous;
    }

    FaultDebugLog _IFault.DebugLog { get => DebugLog; set => DebugLog = value; }

    string _IFault.FormatCaught(ExceptionFormat format) => FormatException(s_caught, format);

    #region Scopes

    /// <summary>Azioni in vigore sul thread corrente (fuori da ogni ambito: registro eventi).</summary>
    public static FaultActions CurrentActions => s_current?.Actions ?? FaultActions.EventLog;

    public static FaultSeverity CurrentSeverity => s_current?.Severity ?? FaultSeverity.Warning;

    public static IDisposable ActionThrow(FaultSeverity severity = FaultSeverity.Warning) => new Fault(FaultActions.Throw, severity);

    public static IDisposable ActionNone(FaultSeverity severity = FaultSeverity.Information) => new Fault(FaultActions.None, severity);

    public static IDisposable ActionMessage(FaultSeverity severity = FaultSeverity.Warning) => new Fault(FaultActions.Message, severity);

    #endregion

    #region Catch

    /// <summary>
    /// Gestisce un'eccezione secondo l'ambito corrente: dentro un ambito Throw la rilancia, altrimenti la registra e la assorbe.
    /// </summary>
    public static void Catch(Exception ex, params object[] context)
    {
      if (ex == null) return;
      AddContext(ex, context);
      s_caught = ex;
      FaultActions actions = CurrentActions;
      FaultSeverity severity = CurrentSeverity;
      if ((actions & FaultActions.Throw) != 0) ExceptionDispatchInfo.Capture(ex).Throw();
      if ((actions & FaultActions.Message) != 0) Trace.WriteLine(FormatException(ex, ExceptionFormat.Simple), severity.ToString());
      if ((actions & FaultActions.EventLog) != 0) Log(severity, ex);
    }

    /// <summary>Registra l'eccezione nella traccia di debug, senza mai rilanciarla.</summary>
    public static void CatchAndDebug(Exception ex, params object[] context)
    {
      if (ex == null) return;
      AddContext(ex, context);
      s_caught = ex;
      Trace.WriteLine(FormatException(ex, ExceptionFormat.Debug), "Debug");
      DebugWrite("{0}", FormatException(ex, ExceptionFormat.Debug));
    }

    public static void CatchAndDebug(FaultSeverity severity, Exception ex) => CatchAndDebug(ex);

    /// <summary>Registra l'eccezione nel registro eventi, senza rilanciarla.</summary>
    public static void CatchAndEventLog(FaultSeverity severity, Exception ex)
    {
      if (ex == null) return;
      s_caught = ex;
      Log(severity, ex);
    }

    public static void CatchAndEventLog(Exception ex) => CatchAndEventLog(FaultSeverity.Error, ex);

    /// <summary>Esegue un'azione gestendo l'eventuale eccezione con <see cref="Catch"/>.</summary>
    public static void Try(Action action)
    {
      try { action?.Invoke(); }
      catch (Exception ex) { Catch(ex); }
    }

    /// <summary>Invoca ogni gestore di un evento separatamente, gestendo le eccezioni di ciascuno.</summary>
    public static void Invoke(EventHandler handler, object sender, EventArgs e = null)
    {
      if (handler == null) return;
      foreach (EventHandler h in handler.GetInvocationList())
        Try(() => h(sender, e ?? EventArgs.Empty));
    }

    public static void Invoke<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
    {
      if (handler == null) return;
      foreach (EventHandler<T> h in handler.GetInvocationList())
        Try(() => h(sender, e));
    }

    private static void AddContext(Exception ex, object[] context)
    {
      if (context == null || context.Length == 0) return;
      try
      {
        var list = ex.Data[DataKey] as string ?? "";
        foreach (object o in context) list += ((list.Length > 0) ? "; " : "") + Convert.ToString(o);
        ex.Data[DataKey] = list;
      }
      catch { }
    }

    private static void Log(FaultSeverity severity, Exception ex)
    {
      string text = FormatException(ex, ExceptionFormat.Full);
      switch (severity)
      {
        case FaultSeverity.Error: Trace.TraceError(text); break;
        case FaultSeverity.Warning: Trace.TraceWarning(text); break;
        default: Trace.TraceInformation(text); break;
      }
      DebugWrite("{0}: {1}", severity, text);
    }

    /// <summary>Testo di un'eccezione nel formato richiesto.</summary>
    public static string FormatException(Exception ex, ExceptionFormat format = ExceptionFormat.Full)
    {
      if (ex == null) return "";
      if (format == ExceptionFormat.Simple) return ex.Message;
      var sb = new StringBuilder();
      for (Exception e = ex; e != null; e = e.InnerException)
      {
        if (sb.Length > 0) sb.AppendLine().Append("--> ");
        sb.AppendFormat("{0}: {1}", e.GetType().Name, e.Message);
        string data = e.Data[DataKey] as string;
        if (!string.IsNullOrEmpty(data)) sb.AppendFormat(" [{0}]", data);
        if (format == ExceptionFormat.Debug && e.StackTrace != null) sb.AppendLine().Append(e.StackTrace);
      }
      return sb.ToString();
    }

    #endregion

    #region Debug

    /// <summary>Destinazione della traccia di debug.</summary>
    public static FaultDebugLog DebugLog
    {
      get => s_debugLog;
      set
      {
        s_debugLog = value;
        PathItem folder = PathItem.Empty;
        string name = AppCore.MainInfo.Name.ToIdentifier('_') + ".debug.log";
        switch (value)
        {
          case FaultDebugLog.User: folder = PathItem.AssemblyUserData("Debug", null); break;
          case FaultDebugLog.Shared: folder = PathItem.AssemblySharedData("Debug", null); break;
          case FaultDebugLog.DirectoryFile: folder = AppCore.MainPath.Append("Debug"); break;
        }
        s_log = folder.IsSet ? new ValroVex.DebugLog(folder.Append(name)) : null;
      }
    }

    public static bool Debugging => s_log != null;

    public static void DebugWrite(string text, params object[] args)
    {
      var log = s_log;
      if (log == null) return;
      string msg = (args != null && args.Length > 0) ? string.Format(text, args) : text;
      log.Write("{0}{1}", s_session, msg.Replace("{", "{{").Replace("}", "}}"));
    }

    public static void DebugSessionInit(Any session, int number)
    {
      s_session = session.IsNull ? null : string.Format("[{0}:{1}] ", session, number);
    }

    public static void DebugInit(params object[] args)
    {
      if (!Debugging) return;
      s_chrono = new Chrono(true);
      DebugWrite("{0} INIT {1}", new StackFrame(1).GetMethod().FormatName(), FormatArgs(args));
    }

    public static void DebugMethod(params object[] args)
    {
      if (!Debugging) return;
      DebugWrite("{0} {1} {2}", new StackFrame(1).GetMethod().FormatName(), s_chrono?.Elapsed.ToAutoUnitString(TimeSpanAutoUnit.ShortFormat), FormatArgs(args));
    }

    private static string FormatArgs(object[] args)
    {
      if (args == null) return "";
      var list = new List<string>();
      foreach (object a in args) list.Add(Convert.ToString(a));
      return string.Join(", ", list);
    }

    #endregion
  }

  static class ExceptionExtensions
  {
    public static void Catch(this Exception ex, params object[] context) => Fault.Catch(ex, context);

    public static void CatchAndDebug(this Exception ex, params object[] context) => Fault.CatchAndDebug(ex, context);

    /// <summary>Aggiunge un valore ai dati di contesto dell'eccezione.</summary>
    public static Exception AddDataValues(this Exception ex, Any value)
    {
      if (ex != null)
        try { string d = ex.Data["ValroVex.Fault.Data"] as string; ex.Data["ValroVex.Fault.Data"] = (d == null ? "" : d + "; ") + value.ToString(); } catch { }
      return ex;
    }

    public static ExceptionData GetData(this Exception ex)
    {
      var container = ex as IExceptionDataContainer;
      return container?.ExceptionData ?? new ExceptionData(ex);
    }
  }
}
