/*
 * Declares an uploader type derived directly from UploadAbstractUploader, with client class
 * UploadLegacyExtJsUploader.
 */
namespace DocPortalExt.UI
{

  public class UploadLegacyExtJsUploader : UploadAbstractUploader
  {
    #region Methods from Serializable object (to be read only)

    public override string InstanceOf
    {
      get
      {
        return "UploadLegacyExtJsUploader";
      }
    }

    #endregion
  }

}
