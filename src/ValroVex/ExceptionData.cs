using System;

namespace ValroVex
{
  /// <summary>Dati serializzabili di un'eccezione (trasferibili fra processi).</summary>
  [Serializable]
  public sealed class ExceptionData
  {
    public ExceptionData() { }

    public ExceptionData(Exception ex)
    {
      if (ex == null) return;
      TypeName = ex.GetType().FullName;
      Message = ex.Message;
      Source = ex.Source;
      StackTrace = ex.StackTrace;
      if (ex.InnerException != null) Inner = new ExceptionData(ex.InnerException);
    }

    public string TypeName { get; set; }

    public string Message { get; set; }

    public string Source { get; set; }

    public string StackTrace { get; set; }

    public ExceptionData Inner { get; set; }

    public override string ToString() => Message;
  }
}
