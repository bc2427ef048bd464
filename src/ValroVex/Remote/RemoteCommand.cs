/*
 * Lists the remote session commands; the first four carry EnumString names, while Method, the
 * last, carries none.
 */
using ValroVex.Security;

namespace ValroVex.Remote
{
    public enum RemoteCommand
    {
        [EnumString("BeginSession")]
        BeginSession,
        [EnumString("AuthorizedPaths")]
        AuthorizedPaths,
        [EnumString("KeepAlive")]
        KeepAlive,
        [EnumString("EndSession")]
        EndSession,
        Method
    }
}
