// Stands in for the embedded ADODB interop types (Microsoft ActiveX Data Objects 2.x, msado15.dll) that the ADOX part
// (ADOXEmbeddedTypes.cs, ADOXInterop.cs) and DatabaseManagerJet use: only the members called. Compiled, never run (no COM on Mono).
using System.Collections;
using System.Runtime.InteropServices;

namespace ADODB
{
    [ComImport, Guid("00000512-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface _Collection : IEnumerable
    {
        int Count { get; }
        void Refresh();
    }

    [ComImport, Guid("00000550-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Connection
    {
        void Close();
    }

    [ComImport, Guid("0000054E-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, CoClass(typeof(CommandClass))]
    public interface Command
    {
        string CommandText { get; set; }
    }

    [ComImport, Guid("00000507-0000-0010-8000-00AA006D2EA4"), ClassInterface(ClassInterfaceType.None)]
    public class CommandClass { }
}
