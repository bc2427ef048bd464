/*
 * Enumerations for a parser: how spaces and delimiters are handled, and what kind each token is.
 */
using ValroVex;
#pragma warning disable 1591

namespace ValroVex
{
  public enum ParserSpacesUsage
  {
    DiscardedDelimiters,
    PreservedDelimiters,
    Preserved
  }

  public enum ParserTokenType
  {
    Undefined,
    Space,
    Delimiter,
    Block,
    Text
  }

}
#pragma warning restore 1591
