/*
 * Callback that receives a length as a long and returns a Stream.
 */
using System.IO;

namespace ValroVex.Remote
{
    public delegate Stream RemoteDestinationHandler(long length);
}
