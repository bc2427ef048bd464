// Stands in for Ext.NET (not served by any registry): written from the DocPortalExt callers only.
// Icons: an icon class each (icon-<name>); the art is a blank placeholder.
using System;
using System.Linq;

namespace Ext.Net
{
    public enum Icon
    {
        None = 0, Accept, Add, Application, ApplicationForm, ArrowDown, ArrowLeft, ArrowRefresh, ArrowRight, ArrowUp, Cancel, Cog, Cross, Database,
        Delete, Disk, Door, DoorOut, Error, Exclamation, Find, Folder, FolderOpen, GlobeEdit, Help, House, Information, Key, Lock, Magnifier,
        Page, PageAttachment, PageCode, PageMultiple, PageMultiple16, PageStart, PageText, PageWhite, PageWhiteAcrobat, Picture, Printer, Table, Tick, User, World, Zoom
    }

    public static class Icons
    {
        public static string Cls(Icon icon) => icon == Icon.None ? "" : "icon-" + icon.ToString().ToLowerInvariant();

        const string Blank = "data:image/gif;base64,R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7";

        /// <summary>The rules of the icon classes (placeholder art).</summary>
        internal static string Css =>
            string.Join(",", Enum.GetValues(typeof(Icon)).Cast<Icon>().Where(i => i != Icon.None).Select(i => "." + Cls(i))) +
            "{background-image:url(" + Blank + ") !important;background-repeat:no-repeat;}";
    }
}
