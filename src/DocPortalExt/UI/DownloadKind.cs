/*
 * Two modes for delivering a file: Donwload and Viewer.
 */
using Ext.Net;

using ValroVex;

namespace DocPortalExt.UI
{
  public enum DownloadKind
  {
    Donwload,
    Viewer
  }
}
