/*
 * Selects one of three lock operations: query, acquire or release.
 */
namespace ValroVex.Remote
{
    public enum VRFSLockOperation
    {
        IsLocked,
        Lock,
        Unlock
    }
}
