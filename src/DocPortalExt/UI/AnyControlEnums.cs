/*
 * Enumerations for UI controls: combo search by value or text, a three-way radio choice and a
 * date-or-time selector.
 */
using Ext.Net;

using ValroVex;
using ValroVex.RestManager;

namespace DocPortalExt.UI
{
  public enum ComboSearchKind
  {
    ByValue,
    ByText
  }

  public enum AnyControlRadioState
  {
    /// <summary>
    /// Ignore is set to -1 so No and Yes keep the values 0 and 1.
    /// </summary>
    [EnumString("IgnoreString")]
    Ignore = - 1,
    [EnumString("NoString")]
    No = 0,
    [EnumString("YesString")]
    Yes = 1

  }

  public enum AnyControlDateTimeType
  {
    Date,
    Time

  }
}
