using System;

namespace ValroVex
{
  static class DateTimeExtensions
  {
    /// <summary>
    /// Converte l'istante in un intervallo di tempo.
    /// </summary>
    /// <param name="dt">Data/ora da convertire</param>
    /// <returns>Valore convertito.</returns>
    public static TimeSpan AsTimeSpan(this DateTime dt)
    {
      return new TimeSpan(dt.Ticks);
    }

    /// <summary>
    /// Restituisce la stringa equivalente della data/ora in funzione degli elementi attualmente presenti.
    /// </summary>
    /// <param name="dt">Data-Ora da stampare.</param>
    /// <param name="format">Formato da utilizzare per le parti di data/ora disponibili.</param>
    /// <returns>Stringa risultato.</returns>
    public static string ToAutoDateTimeString(this DateTime dt, AutoDateTimeFormat format = AutoDateTimeFormat.Short)
    {
      Func<string> dsf = format.HasFlag(AutoDateTimeFormat.LongDate) ? (Func<string>)dt.ToLongDateString : dt.ToShortDateString;
      Func<string> tsf = format.HasFlag(AutoDateTimeFormat.LongTime) ? (Func<string>)dt.ToLongTimeString : dt.ToShortTimeString;
      return DTToAuto(dt, dsf, tsf);
    }

    /// <summary>
    /// Restituisce la stringa equivalente della data/ora in funzione degli elementi attualmente presenti.
    /// </summary>
    /// <param name="dt">Data-Ora da stampare.</param>
    /// <param name="dfmt">Formato per la data.</param>
    /// <param name="tfmt">Formato per l'ora.</param>
    /// <returns>Stringa risultato.</returns>
    public static string ToAutoDateTimeString(this DateTime dt, string dfmt, string tfmt)
    {
      return DTToAuto(dt,
        () => dt.ToString(dfmt),
        () => dt.ToString(tfmt));
    }

    private static string DTToAuto(DateTime dt, Func<string> dfmt, Func<string> tfmt)
    {
      double od = dt.ToOADate();
      bool hasDate = ((od < 0) || (od >= 1)) && (dt.Date.Ticks > 0);
      bool hasTime = dt.TimeOfDay.Ticks > 0;
      if (hasDate && hasTime)
        return string.Join(" ", dfmt(), tfmt());
      else if (hasDate)
        return dfmt();
      else
        return tfmt();
    }

  } // class DateTimeExtensions
}
