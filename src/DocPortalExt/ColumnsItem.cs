/*
 * A list of ColumnItem entries with a lookup that returns the index of the first entry whose Name
 * matches by EqualsNoCase, or -1 when none does.
 */
using ValroVex;
using ValroVex.Data;

namespace DocPortalExt
{
    public class ColumnsItem : System.Collections.Generic.List<ColumnItem>
    {
        public int FindIndexByName(string name)
        {
            int index = -1;
            // Fault.Try wraps the scan, so an exception before a match leaves index at -1.
            Fault.Try(() =>
            {
                // cerca con lo stesso metodo dell'update, ovvero usa il nome
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Name.EqualsNoCase(name))
                    {
                        index = i;
                        break;
                    }
                }
            });
            return index;
        }
    }
} 
