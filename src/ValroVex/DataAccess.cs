/*
 * Whether data access is read only or updatable.
 */
namespace ValroVex
{
  public enum DataAccess
  {
    Read,
    Updatable
  }
}
