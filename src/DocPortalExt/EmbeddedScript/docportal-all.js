/* DocPortalExt: client classes of the portal (embedded in DocPortalExt.dll as DocPortalExt.EmbeddedScript.docportal-all.js
   and docportal-all-debug.js, served by MMResourceManager). */
Ext.ns('DocPortal', 'DocPortal.UI');

/* The list of the open windows in the page frame (pnlWindows, drawn with the tplWindows template of ResourceMM.XTemplateWindows):
   the windows publish Window.Open and Window.Close on the message bus. */
DocPortal.WindowList = {
    windows: [],

    refresh: function () {
        var panel = Ext.net.get('pnlWindows'), tpl = Ext.net.get('tplWindows');
        if (!panel || !tpl || !panel.rendered) { return; }
        tpl.overwrite(panel.body, Ext.Array.map(this.windows, function (w) { return { id: w.id, title: w.title }; }));
    },

    onOpen: function (name, data) {
        var w = data && data.Window;
        if (w && !Ext.Array.contains(this.windows, w)) { this.windows.push(w); }
        this.refresh();
    },

    onClose: function (name, data) {
        Ext.Array.remove(this.windows, data && data.Window);
        this.refresh();
    },

    onClick: function (e) {
        var el = e.getTarget('.mm-window-item'), w = el && Ext.getCmp(el.getAttribute('data-window'));
        if (w) { w.show(); w.toFront(); }
    }
};

Ext.onReady(function () {
    var list = DocPortal.WindowList;
    Ext.net.Bus.subscribe('Window.Open', list.onOpen, list);
    Ext.net.Bus.subscribe('Window.Close', list.onClose, list);
    Ext.getBody().on('click', list.onClick, list, { delegate: '.mm-window-item' });
});
