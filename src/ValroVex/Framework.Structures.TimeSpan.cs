/*
 * Formats a TimeSpan as one number with an Italian unit name, or a short symbol when ShortFormat
 * is set. The value is divided through milliseconds, seconds, minutes, hours and days until it no
 * longer fills the next unit, carrying the remainder as a fraction. ExcludeMS forces at least one
 * division, so the result is in seconds or larger, and drops tenths left in seconds.
 */
using System;

namespace ValroVex
{
    /// <summary>
    /// Estensioni .NET per la struttura <c>System.TimeSpan</c>
    /// </summary>
    static class TimeSpanExtensions
    {
        /// <summary>
        /// Ricava la stringa di un <c>TimeSpan</c> scegliendo in automatico l'unità di misura
        /// </summary>
        /// <param name="span">TimeSpan</param>
        /// <param name="pars">Parametri generazione stringa</param>
        /// <returns>Stringa</returns>
        public static string ToAutoUnitString(this TimeSpan span, TimeSpanAutoUnit pars = TimeSpanAutoUnit.Default)
        {
            try
            {
                #region Pre-calcolo
                // Fractional milliseconds are truncated here.
                long ms = (long)span.TotalMilliseconds;
                bool noms = pars.HasFlag(TimeSpanAutoUnit.ExcludeMS), shortf = pars.HasFlag(TimeSpanAutoUnit.ShortFormat);
                #endregion

                #region Calcolo divisori
                int div = 1000, number_fractional_digits = 0;
                char timeSep = ',';
                string unit = shortf ? "ms" : "millisecond";
                bool hard = false;
                #endregion

                #region Calcolo ms
                int value_ms = 0;
                double value = ms;
                int index = 0;
                // Example: 90,500 ms gives value 90.5 and remainder 5 tenths in seconds, then 1
                // with remainder 30 in minutes, so the result is "1:30 minuti" or "1:30m".
                for (; (index == 0 && noms) || ((value >= div) && (index < 4)); value = (int)value)
                {
                    value_ms = (int)(value % div);
                    value /= div;
                    index++;
                    switch (index)
                    {
                        default:
                            break;
                        case 1:
                            div = 60;
                            timeSep = ',';
                            unit = shortf ? "s" : "second";
                            hard = false;
                            // Keeps only tenths of a second, so 500 ms becomes 5.
                            value_ms /= 100;
                            break;
                        case 2:
                            div = 60;
                            timeSep = ':';
                            unit = shortf ? "m" : "minut";
                            hard = false;
                            break;
                        case 3:
                            div = 24;
                            timeSep = ':';
                            unit = shortf ? "h" : "or";
                            hard = true;
                            break;
                        case 4:
                            timeSep = ',';
                            unit = shortf ? "gg" : "giorn";
                            hard = false;
                            // The hour remainder, 0 to 23, becomes tenths of a day, so 12 hours
                            // gives 5.
                            value_ms = (int)(value_ms / 2.4);
                            break;
                    }
                }
                #endregion

                string sret = value.ToString("N0");
                if (value_ms > 0)
                {
                    // With ExcludeMS and a value still in seconds, 500 ms gives "0 secondi".
                    if ((index == 1) && noms)
                    {
                        value_ms = 0; //elimina ms
                    }
                    else
                    {
                        // D2 pads minutes and seconds after ':' to two digits; other separators
                        // print the tenths as they are.
                        sret += timeSep + value_ms.ToString(timeSep == ':' ? "D2" : "D");
                    }
                }
                if (!shortf)
                    unit = ' ' + unit + ((value == 1) && (value_ms == 0) ? (hard ? 'a' : 'o') : (hard ? 'e' : 'i'));
                return sret + unit;
            }
            catch { return ""; }
        }
    }
}
