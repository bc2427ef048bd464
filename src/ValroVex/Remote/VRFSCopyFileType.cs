/*
 * Names the three kinds of copy: Remote, Download and Upload.
 */
namespace ValroVex.Remote
{
    public enum VRFSCopyFileType
    {
        Remote,
        Download,
        Upload
    }
}
