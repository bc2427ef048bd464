/*
 * Small enumerations shared across the library for keyed comparison outcomes, random string kinds,
 * input control kinds and encryption choices.
 */
namespace ValroVex
{
  public enum KeyedResult
  {
    Null,
    Equal,
    NotEqual,
    XIsNull,
    YIsNull
  }

  internal enum RndStringType
  {
    Alphanumeric,
    Alphabetic,
    Numeric
  }

  public enum EditInputType
  {
    TextBox,
    ComboBox
  }

  public enum BooleanInputType
  {
    RadioButton,
    CheckBox
  }

  public enum DataEncrypt
  {
    Default,
    CAPICOM,
    None,
    Rijndael,
  }
}
