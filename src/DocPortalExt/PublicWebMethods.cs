/*
 * Exposes script-callable web service methods that read and change per-user display settings:
 * records per page, vertical layout, an archive's start index, and the width, visibility and
 * position of an archive's grid columns. GetRecordPerPage and ReverseMapPath answer by writing a
 * JSON object of the form {"value": ...} straight to the HTTP response instead of returning it.
 * The column methods share one sequence: build an Archivio from the serial, set SkipLoad, Open it,
 * enable the layout and set its FontWidth, change a named column, then call Layout.Save. Methods
 * that change settings leave them untouched when Global.IsLogin is false or a required string is
 * null or empty.
 */
using System;
using System.ComponentModel;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Script.Services;

using Ext.Net;
using Newtonsoft.Json;

using ValroVex;
using ValroVex.EDM;
using ValroVex.Data;

namespace DocPortalExt
{
    /// <summary>
    /// ScriptService lets client-side script call these methods through ASP.NET AJAX, and
    /// EnableSession on each method gives every call access to session state.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [ScriptService]
    public class PublicWebMethods : WebService
    {
        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public string GetGlobalResourceString(string key, string defValue)
        {
            return key.GetResourceString().ValidString(defValue);
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetRecordPerPage()
        {
            // Stays 10 when no user is logged in or the lambda does not assign it, so the client
            // always receives a number.
            int record = 10;

            Fault.Try(() =>
            {
                if (Global.IsLogin)
                {
                    using (EDMSettings settings = EDMCore.Config.Settings)
                        record = settings.Utente.General.DisplayedRecords;
                }
            });

            // Written by hand so the body is the bare serialized object, e.g. {"value":25}, rather
            // than the {"d": ...} wrapper ASP.NET AJAX puts around returned values.
            HttpContext.Current.Response.Write(new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new { value = record }));
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void ResetLayout(string serial)
        {
            if (!serial.IsNullOrEmpty() && Global.IsLogin)
            {
                using (Archivio oArch = new Archivio(serial))
                {
                    // SkipLoad is set before Open, as in every method here that opens an Archivio.
                    oArch.SkipLoad = true;

                    if (oArch.Open())
                    {
                        oArch.EnableLayout();
                        // FontWidth is assigned before Load and Reset; each layout method makes
                        // the same assignment before touching columns.
                        oArch.Layout.FontWidth = "MI0".StringWidth();
                        oArch.Layout.Load();
                        oArch.Layout.Reset();
                    }
                }
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void ReverseMapPath(string path)
        {
            // Same bare JSON shape as GetRecordPerPage; path goes to SiteFunc.ReverseMapPath as
            // received, with no login check.
            HttpContext.Current.Response.Write(new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new { value = SiteFunc.ReverseMapPath(path) }));
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void SaveArchivioIndex(string serial, string name)
        {
            if (!serial.IsNullOrEmpty() && !name.IsNullOrEmpty() && Global.IsLogin)
            {
                using (EDMSettings settings = EDMCore.Config.Settings)
                {
                    // Stores name as the StartIndex of the archive keyed by serial, in the current
                    // user's settings.
                    settings.Utente.Archivio(serial).StartIndex = name;
                }
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void SaveColumnWidth(string serial, string name, int width)
        {
            if (!serial.IsNullOrEmpty() && !name.IsNullOrEmpty() && Global.IsLogin)
            {
                using (Archivio oArch = new Archivio(serial))
                {
                    oArch.SkipLoad = true;

                    if (oArch.Open())
                    {
                        oArch.EnableLayout();
                        oArch.Layout.FontWidth = "MI0".StringWidth();

                        // When the lookup by name gives null, no width changes.
                        IColumnLayout column = oArch.Layout[name];
                        if (column != null)
                            column.Width = width;
                    }

                    oArch.Layout.Save();
                }
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void SaveColumnVisibility(string serial, string name, bool visibility)
        {
            if (!serial.IsNullOrEmpty() && !name.IsNullOrEmpty() && Global.IsLogin)
            {
                using (Archivio oArch = new Archivio(serial))
                {
                    oArch.SkipLoad = true;
                    // Unlike the width and position methods, the layout is enabled and FontWidth
                    // set before Open here.
                    oArch.EnableLayout();
                    oArch.Layout.FontWidth = "MI0".StringWidth();

                    if (oArch.Open())
                    {
                        IColumnLayout column = oArch.Layout[name];
                        if (column != null)
                            column.IsVisible = visibility;
                    }

                    oArch.Layout.Save();
                }
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void SaveUserView(string name)
        {
            if (!Global.IsLogin || name.IsNullOrEmpty())
                return;

            using (EDMSettings settings = EDMCore.Config.Settings)
            {
                EDMVerticalLayout layout = EDMVerticalLayout.Default;

                // Matching is exact and case-sensitive: any other name, e.g. "iconless" or
                // "Default", keeps EDMVerticalLayout.Default.
                switch (name)
                {
                    case "Iconless":
                        layout = EDMVerticalLayout.Iconless;
                        break;
                    case "Headerless":
                        layout = EDMVerticalLayout.Headerless;
                        break;
                    case "Maximized":
                        layout = EDMVerticalLayout.Maximized;
                        break;
                    case "LeftCommandsMaximized":
                        layout = EDMVerticalLayout.LeftCommandsMaximized;
                        break;
                    case "RightCommandsMaximized":
                        layout = EDMVerticalLayout.RightCommandsMaximized;
                        break;
                }

                settings.Utente.General.VerticalLayout = layout;
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void SetRecordPerPage(int recordPerPage)
        {
            if (Global.IsLogin)
            {
                using (EDMSettings settings = EDMCore.Config.Settings)
                {
                    // Stored as given, with no range applied here.
                    settings.Utente.General.DisplayedRecords = recordPerPage;
                }
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod()]
        public void SwapColumnPosition(string serial, string name, int toIdx)
        {
            // toIdx must be 0 or more.
            if (!serial.IsNullOrEmpty() && !name.IsNullOrEmpty() && toIdx > -1 && Global.IsLogin)
            {
                using (Archivio oArch = new Archivio(serial))
                {
                    oArch.SkipLoad = true;

                    if (oArch.Open())
                    {
                        oArch.EnableLayout();
                        oArch.Layout.FontWidth = "MI0".StringWidth();

                        IColumnLayout column = oArch.Layout[name];
                        if (column != null)
                        {
                            // toIdx is treated as one-based, then reduced by one more when the
                            // target lies after the current position. Example: Position 1, toIdx 4
                            // becomes 3, 3 > 1, so Position 2; Position 3, toIdx 2 becomes 1, not
                            // greater, so Position 1; toIdx 0 gives Position -1.
                            toIdx--;
                            column.Position = toIdx > column.Position ? toIdx - 1 : toIdx;
                        }
                    }

                    oArch.Layout.Save();
                }
            }
        }
    }
}
