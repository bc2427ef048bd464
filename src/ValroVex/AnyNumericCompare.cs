/*
 * Chooses whether numeric comparison goes by value or by type.
 */
namespace ValroVex
{
  public enum AnyNumericCompare
  {
    ByValue,
    ByType
  }
}
