/*
 * Two stream transfer modes; Managed is 0 and so is the enum's default value.
 */
namespace ValroVex.Remote
{
    public enum RemoteStreamMode
    {
        Managed = 0,
        Raw = 1
    }
}
