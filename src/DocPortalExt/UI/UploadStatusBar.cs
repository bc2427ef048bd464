/*
 * Declares a toolbar, with xtype uploadstatusbar, whose methods forward status-text requests to
 * the client component.
 */
using Ext.Net;

namespace DocPortalExt.UI
{
  public class UploadStatusBar : Toolbar
  {

    public void SetSelectionMessage(int fileCount, int byteCount)
    {
      // Forwards both counts unchanged, file count first, to the client method
      // setSelectionMessage; no formatting is done on the server.
      Call("setSelectionMessage", new object[]
                                     {
                                       fileCount,
                                       byteCount
                                     });
    }

    public void SetUploadMessage(int progressPercent, int uploadedFiles, int totalFiles)
    {
      // Arguments go in the order percent, uploaded, total, for example 40, 2, 5.
      Call("setUploadMessage", new object[]
                                 {
                                   progressPercent,
                                   uploadedFiles,
                                   totalFiles
                                 });
    }

    public override string InstanceOf
    {
      get
      {
        return "UploadStatusBar";
      }
    }

    public override string XType
    {
      get
      {
        return "uploadstatusbar";
      }
    }

  }
}
