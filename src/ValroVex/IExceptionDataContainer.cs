/*
 * Lets an exception expose its ExceptionData through a read-only property.
 */
using System;
#pragma warning disable 1591

namespace ValroVex
{
  #region Exception Render
  internal interface IExceptionDataContainer
  {
    ExceptionData ExceptionData { get;  }
  }

  #endregion
}

#pragma warning restore 1591
