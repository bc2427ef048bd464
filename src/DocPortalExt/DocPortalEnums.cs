/*
 * Enums for the document portal: the login role, whether a document is paper or electronic, and a
 * bit-flag set of window kinds.
 */
using System;
using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.OS;
using ValroVex.Threading;
using ValroVex.Web;
using ValroVex.WebEDM;
using ValroVex.EDM;

namespace DocPortalExt
{
    public enum AuthenticationKind
    {
        Admin,
        User
    }

    public enum TipoDocKind
    {
        Unknown,
        Paper,
        Eletronic
    }

    /// <summary>
    /// Each value is a distinct bit, so windows combine with |; for example, Download | Log is 40.
    /// </summary>
    [Flags]
    public enum WindowKind : uint
    {
        None = 0,
        AppSettings = 1,
        ArchivioMedia = 2,
        Dossiers = 4,
        Download = 8,
        Fonts = 16,
        Log = 32,
        Themes = 64,
        UserSettings = 128
    }
}
