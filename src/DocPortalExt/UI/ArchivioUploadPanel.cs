/*
 * Upload panel specialization rendered as ArchivioUploadPanel (xtype archiviouploadpanel) that
 * presets the uploader type and the handler URL used for uploads.
 */
using Ext.Net;
using Newtonsoft.Json;
using System.Web.UI;

namespace DocPortalExt.UI
{
    /// <summary>
    /// Pannello upload archivi
    /// </summary>
    public class ArchivioUploadPanel : UploadPanel
    {
        #region Render
        public override string InstanceOf
        {
            get
            {
                return "ArchivioUploadPanel";
            }
        }

        public override string XType
        {
            get
            {
                return "archiviouploadpanel";
            }
        }
        #endregion
        #region Inizialization
        public ArchivioUploadPanel() {
            // Both values go into the State bag through UploadPanel's setters and are emitted as
            // uploader and uploadUrl.
            Uploader = "UploadLegacyExtJsUploader";
            UploadUrl = "/Handlers/UploadFileHandler.ashx";
        }
        #endregion


    }
}
