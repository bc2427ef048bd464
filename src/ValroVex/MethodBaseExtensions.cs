/*
 * Builds a display name from the reflected type's full name, an optional id and the method name.
 * Backtick arity suffixes become "<>", and a null method gives "*".
 */
using System;
using System.Reflection;

namespace ValroVex
{
  static class MethodBaseExtensions
  {
    public static string FormatName(this MethodBase mb, Any id = default(Any))
    {
      string name = "*";
      if (mb != null)
      {
        name = mb.Name;
        StringParser sp = new StringParser(name);
        sp.Delimiters.AddBlock("<", ">");
        // If the first parsed token is a <...> block, its inner text plus "*" replaces the name,
        // e.g. "<Load>b__3" becomes "Load*".
        using (Fault.ActionNone(FaultSeverity.Information))
          if (sp.Next() && (sp.Current.Type == ParserTokenType.Block))
            name = string.Format("{0}*", sp.Current.BlockInnerText);
        Func<string, string> withoutArity = (_name) =>
        {
          int p = _name.IndexOf('`');
          return (p < 0) ? _name : (_name.Substring(0, p) + "<>");
        };
        name = string.Format("{0}{1}.{2}", 
          withoutArity(mb.ReflectedType.FullName),
          id.IsNull ? "" : id.ToString().AddSquareBrackets(),
          withoutArity(name));
      }
      return name;
    }
  } // class MethodBaseExtensions
}
