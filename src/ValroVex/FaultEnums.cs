using System;
using System.Runtime.InteropServices;

namespace ValroVex
{
  [Flags]
  [ComVisible(true)]
  internal enum FaultActions
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0,
    /// <summary>
    /// Message
    /// </summary>
    Message = 1,
    /// <summary>
    /// EventLog
    /// </summary>
    EventLog = 2,
    /// <summary>
    /// Throw
    /// </summary>
    Throw = 4,
    Ignore = None,
    Exception = Throw
  }

  [ComVisible(true)]
  internal enum FaultSeverity
  {
    /// <summary>
    /// Information
    /// </summary>
    Information,
    /// <summary>
    /// Warning
    /// </summary>
    Warning,
    /// <summary>
    /// Error
    /// </summary>
    Error
  }

  [ComVisible(true)]
  internal enum FaultDebugLog
  {
    /// <summary>
    /// None
    /// </summary>
    None,
    /// <summary>
    /// User
    /// </summary>
    User,
    /// <summary>
    /// Shared
    /// </summary>
    Shared,
    DirectoryFile
  }

  internal enum EnumFlag
  {
    All,
    Any
  }

  [ComVisible(true)]
  internal enum ExceptionFormat
  {
    Full,
    Simple,
    /// <summary>
    /// Debug
    /// </summary>
    Debug
  }
}
