using System;
using System.Drawing;

namespace ValroVex
{
    static class ColorExtensions
    {
        #region BlendWith

        private static int BlendValue(int a, int b, double alpha)
        {
            return (int)Math.Round((b - a) * alpha + a);
        }

        /// <summary>
        /// Crea un colore miscelando quello corrente con quello indicato.
        /// </summary>
        /// <param name="color">Colore corrente.</param>
        /// <param name="other">Colore da miscelare con quello attuale.</param>
        /// <param name="percent">Percentuale di miscelamento (0-100). Utilizza questo valore di colore per i componenti ARGB.</param>
        /// <returns>Colore risultato.</returns>
        public static Color BlendWith(this Color color, Color other, int percent)
        {
            Color res = color;
            if (percent <= 0) res = other;
            else if (percent < 100)
            {
                double alpha = 1.0 - (percent / 100.0);
                res = Color.FromArgb(
                    BlendValue(res.A, other.A, alpha),
                    BlendValue(res.R, other.R, alpha),
                BlendValue(res.G, other.G, alpha),
                BlendValue(res.B, other.B, alpha));
            }
            return res;
        }
        #endregion

        /// <summary>
        /// Restituisce il valore di colore in formato applicazioni Web.
        /// </summary>
        /// <param name="color">Colore da convertire.</param>
        /// <returns>Stringa risultate.</returns>
        public static string WebFormat(this Color color)
        {
            return string.Format("#{0}{1}{2}", color.R.ToString("X2"), color.G.ToString("X2"), color.B.ToString("X2"));
        }
    } // class ColorExtensions
}
