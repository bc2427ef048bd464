/*
 * Three action values for Diz handling: getting, holding temporarily and saving data.
 */
using Ext.Net;

using ValroVex;

namespace DocPortalExt.Handlers
{
  public enum DizAction
  {
    GetData,
    TempData,
    SaveData
  }
}
