/*
 * Declares an uploader type, derived from UploadAbstractXhrUploader, with client class
 * UploadFormDataUploader.
 */
namespace DocPortalExt.UI
{

  public class UploadFormDataUploader : UploadAbstractXhrUploader
  {
    public override string InstanceOf
    {
      get
      {
        return "UploadFormDataUploader";
      }
    }

  }

}
