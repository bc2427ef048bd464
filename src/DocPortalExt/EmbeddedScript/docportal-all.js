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

/* The archive list page (Secure/DbBrowse.aspx): the area tree (UI.DbElencoTreeControlWeb) loads the content of an area
   and saves its open/closed state through the page's DirectMethods NodeLoad, NodeExpand and NodeCollapse; the server
   selects archives in the tree and in the list (UI.DbElencoControlWeb). */
Ext.define('DocPortal.data.DbElencoProxy', {
    extend: 'Ext.data.proxy.Server',
    alias: 'proxy.dbelenco',
    reader: { type: 'json', rootProperty: 'children' },
    doRequest: function (operation) {
        var me = this, request = me.buildRequest(operation), node = request.getParams().node,
            done = function (ok, text) { me.processResponse(ok, operation, request, { status: ok ? 200 : 500, responseText: '{"children":' + (text || '[]') + '}' }); };
        App.direct.NodeLoad(node, { success: function (r) { done(true, r); }, failure: function (e) { Ext.net.showError(e); done(false); } });
        return request;
    }
});

DocPortal.DbElenco = {
    init: function (tree) { tree.getStore().setProxy({ type: 'dbelenco' }); },
    onExpand: function (node) { if (!node.isRoot()) { App.direct.NodeExpand(node.getId()); } },
    onCollapse: function (node) { if (!node.isRoot()) { App.direct.NodeCollapse(node.getId()); } },

    /* Opens the areas of the path one after another, then selects the last node. */
    select: function (treeId, path) {
        var tree = Ext.net.get(treeId), store = tree && tree.getStore(), i = 0,
            next = function () {
                var node = store.getNodeById(path[i]);
                if (!node) { return; }
                if (i === path.length - 1) { tree.getSelectionModel().select(node); tree.ensureVisible && tree.ensureVisible(node); return; }
                i++;
                node.expand(false, next);
            };
        if (store) { next(); }
    },

    selectRow: function (gridId, serial, focus) {
        var grid = Ext.net.get(gridId), rec = grid && grid.getStore().getById(serial);
        if (!rec) { return; }
        grid.getSelectionModel().select(rec);
        if (focus) { grid.getView().focusRow(rec); }
    }
};

/* Windows of the archives and of the viewers in the page (DbBrowse, ShowArchivio). */
function resizeAllWindowArchive() {
    Ext.each(Ext.ComponentQuery.query('window[maximized=true]'), function (w) { w.fireEvent('resize', w); });
}

function onShow(item) { if (item.maximized) { item.fireEvent('maximize', item); } }

function closeAllViewer(render) {
    Ext.each(Ext.ComponentQuery.query('window[id^=viewer_]'), function (w) { w.close(); });
}

function openPdfNewWindow(url) {
    var w = window.open(url, '_blank');
    return !!w;
}

/* The portal's windows (UI.MMAbstractWindow, UI.MMWindow): a tool opens the content in a new location
   (the openNewLocationClick listener, or the page at locationNewUrl). */
Ext.define('MMAbstractWindow', {
    extend: 'Ext.window.Window',
    xtype: 'mmabstractwindow',
    hideMode: 'offsets', /* the content hosted in a hidden window (admin check before showing) still lays out */
    closeAfterOpenInNewLocation: true,
    showOpenInNewLocation: false,
    locationNewUrl: '',
    initComponent: function () {
        var me = this;
        if (me.showOpenInNewLocation) {
            me.tools = [{ type: 'plus', tooltip: 'Apri in una nuova finestra', callback: function () { me.openNewLocation(); } }].concat(me.tools || []);
        }
        me.callParent(arguments);
    },
    openNewLocation: function () {
        var me = this;
        if (me.hasListeners.opennewlocationclick) { me.fireEvent('openNewLocationClick', me); return; }
        if (me.locationNewUrl && openPdfNewWindow(me.locationNewUrl) && me.closeAfterOpenInNewLocation) { me.close(); }
    }
});
