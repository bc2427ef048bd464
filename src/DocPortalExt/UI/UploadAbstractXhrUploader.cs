/*
 * Declares an uploader type whose client class name is UploadAbstractXhrUploader.
 */
namespace DocPortalExt.UI
{

  public class UploadAbstractXhrUploader : UploadAbstractUploader
  {
    public override string InstanceOf
    {
      get
      {
        return "UploadAbstractXhrUploader";
      }
    }
  }

}
