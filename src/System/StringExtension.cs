/*
 * Adds string helpers: lookups of global resource strings, spacing of hex strings into byte pairs,
 * and the pixel width of a string measured with GDI+ in an Arial font sized from the logged-in
 * user's font setting. The resource and width helpers run their work inside Fault.Try and return
 * their initial value ("" or 0) when that work does not assign a result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using Ext.Net;
using Ext.Net.Utilities;
using ValroVex;
using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Web;

namespace System
{
    public static class StringExtension
    {
        public static string GetResourceString(this string key)
        {
            return key.GetResourceString("ResourceMM");
        }
        /// <summary>
        /// An empty key skips the lookup, and a missing or non-string resource yields "" through
        /// the as/?? pair.
        /// </summary>
        public static string GetResourceString(this string key, string resource)
        {
            string s = "";
            Fault.Try(() =>
            {
                if (!key.IsNullOrEmpty())
                    s = HttpContext.GetGlobalResourceObject(resource, key) as string ?? "";
                return;
            });
            return s;
        }

        /// <summary>
        /// Aggiunge uno spazio tra ogni coppia di caratteri della stringa esadecimale
        /// </summary>
        public static string HexFormat(this string hex)
        {
            List<string> list = new List<string>();
            // Takes two characters at a time, so "0A1B2C" becomes "0A 1B 2C". An odd length such
            // as "ABC" makes Substring(2, 2) throw ArgumentOutOfRangeException.
            for (int i = 0; i < hex.Length; i += 2)
                list.Add(hex.Substring(i, 2));
            return StringUtils.Join(list, " ");
        }

        public static int StringWidth(this string s)
        {
            int width = 0;
            Fault.Try(() =>
            {
                // The font size starts at 17, and only a logged-in user's FontSize setting can
                // change it, with 17 passed as the conversion default.
                var scaleFont = new Func<int>(() =>
                {
                    int fontSize = 17;
                    if (DocPortalExt.Global.IsLogin)
                    {
                        using (ValroVex.EDM.EDMSettings utenteSettings = ValroVex.EDM.EDMCore.Config.Settings)
                        {
                            fontSize = new Any(utenteSettings.Utente.General.FontSize).To<int>(17);
                        }
                    }
                    return fontSize;
                });
                using (Bitmap bmp = new Bitmap(500, 200))
                {
                    using (Graphics graphics = Graphics.FromImage(bmp))
                    {
                        var font = new System.Drawing.Font("Arial", 13);
                        // Size 16 measures with Arial 11, size 19 with Arial 15, and every other
                        // size, including the default 17, with Arial 13. Each replaced font is
                        // disposed before the new one is made.
                        switch (scaleFont())
                        {
                            case 16:
                                font.Dispose();
                                font = new System.Drawing.Font("Arial", 11);
                                break;
                            case 19:
                                font.Dispose();
                                font = new System.Drawing.Font("Arial", 15);
                                break;
                        }
                        using (font)
                        {
                            System.Drawing.SizeF textSize = graphics.MeasureString(s, font);
                            // The width in pixels is truncated, so 42.8 becomes 42.
                            width = (int)textSize.Width;
                        }
                    }
                }
            });
            return width;
        }
    }
}
