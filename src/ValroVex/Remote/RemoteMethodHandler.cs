/*
 * Handler for one remote method call; it returns nothing, so any reply goes through the
 * IRemoteServiceMethod it receives.
 */
namespace ValroVex.Remote
{
    public delegate void RemoteMethodHandler(IRemoteServiceMethod method);
}
