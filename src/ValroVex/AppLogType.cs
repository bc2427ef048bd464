using System.Xml.Schema;
using System.Runtime.InteropServices;


namespace ValroVex
{
  [ComVisible(true)]
  internal enum AppLogType
  {
    /// <summary>
    /// LogInfo = 4
    /// </summary>
    Info = 4,
    /// <summary>
    /// LogWarn = 2
    /// </summary>
    Warning = 2,
    /// <summary>
    /// LogError = 1
    /// </summary>
    Error = 1
  }
}
