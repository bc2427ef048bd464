using System;

namespace ValroVex
{
  #region AnyFormat enumerators
  [Flags]
  internal enum AutoDateTimeFormat
  {
    /// <summary>
    /// Short - "MM/dd/yyyy" (ShortDate) "HH:mm:ss" (LongTime)
    /// </summary>
    Short      = 0,
    /// <summary>
    /// LongDate - "dddd, dd MMMM yyyy" (LongDate) "HH:mm" (ShortTime)
    /// </summary>
    LongDate   = 1,
    /// <summary>
    /// LongTime - "MM/dd/yyyy" (ShortDate) "HH:mm:ss" (LongTime)
    /// </summary>
    LongTime   = 2,
    /// <summary>
    /// Long - "dddd, dd MMMM yyyy" (LongDate) "HH:mm:ss" (LongTime)
    /// </summary>
    Long = LongDate | LongTime
  }

  internal enum Asn1Class
  {
    Universal        = 0x00,
    Application      = 0x40,
    ContextSpecific  = 0x80,
    Private          = 0xC0
  }

  internal enum Asn1Tag
  {
    NotDefined       = 0,
    Boolean          = 1,
    Integer          = 2,
    OctetString      = 4,
    Null             = 5,
    ObjectIdentifier = 6,

    Sequence         = 16,
    Set              = 17,

    NotSupported     = 31
  }
  internal enum Asn1Encoding
  {
    Primitive        = 0,
    Constructed      = 32
  }

  #endregion
}
