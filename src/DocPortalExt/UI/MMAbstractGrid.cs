/*
 * Server-side wrapper for a custom client grid type. InstanceOf and XType tie it to that client
 * class, and each public method only queues a call to a client-side function of the grid. None of
 * the methods change server state; all of them run in the browser.
 */
using Ext.Net;
using System.ComponentModel;
using System.Web.UI;

namespace DocPortalExt.UI
{
    public class MMAbstractGrid : GridPanelBase
    {
        [
        Category("0. About"),
        Description("")
        ]
        public override string InstanceOf
        {
            get
            {
                return "MMAbstractGrid";
            }
        }

        [
        Category("0. About"),
        Description("")
        ]
        public override string XType
        {
            get
            {
                return "mmabstractgrid";
            }
        }

        public void AutoResizeColumn(Ext.Net.Column colum)
        {
            Call("autoResizeColumn", colum);
        }

        public void AutoResizeColumn(int index)
        {
            Call("autoResizeColumnByIndex", index);
        }

        /// <summary>
        /// The AutoResizeColumns overloads all end in the three-argument form, with a delay of 0
        /// and empty before/after functions as defaults.
        /// </summary>
        public void AutoResizeColumns()
        {
            AutoResizeColumns(0, JFunction.EmptyFn, JFunction.EmptyFn);
        }

        public void AutoResizeColumns(int delay)
        {
            AutoResizeColumns(delay, JFunction.EmptyFn, JFunction.EmptyFn);
        }

        public void AutoResizeColumns(int delay, JFunction before)
        {
            AutoResizeColumns(delay, before, JFunction.EmptyFn);
        }

        public void AutoResizeColumns(JFunction before, JFunction after)
        {
            AutoResizeColumns(0, before, after);
        }

        public void AutoResizeColumns(int delay, JFunction before, JFunction after)
        {
            // The before and after functions are turned into script text so they can be passed to
            // the client call.
            Call("autoResizeColumns", delay, before.ToScript(), after.ToScript());
        }

        public void HideView()
        {
            Call("hideView");
        }

        public void SelectRowByIndex(int index)
        {
            Call("selectRowByIndex", index);
        }

        public void ShowView()
        {
            Call("showView");
        }
    }
}
