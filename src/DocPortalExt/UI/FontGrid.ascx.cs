/*
 * Lets a logged-in user choose one of three font sizes: 16, 17 or 19. After the grid renders, the
 * options are loaded into the store and the row matching the user's saved size is selected on the
 * client. A selection change writes the chosen size back to the user settings.
 */
using ValroVex;
using ValroVex.EDM;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using ExtNet = Ext.Net;

namespace DocPortalExt.UI
{
    public class FontGrid : BaseUserControl
    {
        protected ExtNet.GridPanel gridFont;
        protected ExtNet.Store storeFont;

        #region Eventi server-side Ajax
        protected void OnGridFontAfterRender(object sender, ExtNet.DirectEventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    this.storeFont.LoadData(m_listFont);
                    if (Global.IsLogin)
                    {
                        using (EDMSettings settings = EDMCore.Config.Settings)
                        {
                            // A missing value defaults to 17. Any size other than 16, 17 or 19
                            // selects the normal row, so a saved 18 shows index 1.
                            int currentFontSize = settings.Utente.General.FontSize.To(17);
                            int selectedIndex = 1;
                            // These indices must follow the order of m_listFont: small, then
                            // normal, then big.
                            switch (currentFontSize)
                            {
                                case 16: selectedIndex = 0; break;
                                case 17: selectedIndex = 1; break;
                                case 19: selectedIndex = 2; break;
                            }
                            this.gridFont.Call("selModel.select", selectedIndex, true, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }

        /// <summary>
        /// Without a login nothing is saved. A missing FontSize parameter saves 17.
        /// </summary>
        protected void OnGridFontSelectionChange(object sender, ExtNet.DirectEventArgs e)
        {
            if (!Global.IsLogin)
                return;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    using (EDMSettings settings = EDMCore.Config.Settings)
                    {
                        settings.Utente.General.FontSize = e.ExtraParams["FontSize"].To<int>(17);
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }
        /// <summary>
        /// The order here fixes the row indices used after render, so reordering the list breaks
        /// the mapping from size to selected row.
        /// </summary>
        private readonly List<FontItem> m_listFont = new List<FontItem>
        {
            new FontItem(StringExtension.GetResourceString("smallFontString"), 16, "small", "smallWord"),
            new FontItem(StringExtension.GetResourceString("normalFontString"), 17, "normal", "normalWord"),
            new FontItem(StringExtension.GetResourceString("bigFontString"), 19, "big", "bigWord")
        };
        #endregion
    }
}
