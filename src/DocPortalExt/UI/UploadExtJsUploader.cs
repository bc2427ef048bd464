/*
 * Declares an uploader type, derived from UploadAbstractXhrUploader, with client class
 * UploadExtJsUploader.
 */
namespace DocPortalExt.UI
{
  public class UploadExtJsUploader : UploadAbstractXhrUploader
  {

    public override string InstanceOf
    {
      get
      {
        return "UploadExtJsUploader";
      }
    }

  }
}
