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

/* ==== Windows (step 12): dossiers, event log, theme, page layout ==== */
DocPortal.Windows = {
    /* Fields of the event log filter (LogViewerGrid) and the SYS_LOG columns they filter. */
    logFields: { txtLogId: 'ID_LOG', txtLogData: 'DATA', txtLogHost: 'HOST', txtLogUtente: 'UTENTE', txtLogDescrizione: 'DESCRIZIONE',
        txtLogSeriale: 'SERIALE', txtLogRecord: 'RECORD', txtLogFileName: 'FILENAME' },

    /* Applies (or clears) the filter of a form on the remote store of a grid. */
    filter: function (grid, form, clear) {
        var store = grid.getStore(), filters = [], me = this;
        Ext.each(form.query('[isFormField]'), function (f) {
            var id = f.getItemId ? f.getItemId() : f.id, v, p = null;
            if (clear) { f.reset(); return; }
            v = f.getValue();
            if (v === null || v === undefined || v === '') { return; }
            if (Ext.isDate(v)) { v = Ext.Date.format(v, 'd/m/Y'); }
            Ext.Object.each(me.logFields, function (k, col) { if (id === k || Ext.String.endsWith(id, '_' + k)) { p = col; } });
            filters.push({ property: p || f.filterProperty || f.fieldLabel, value: String(v) });
        });
        grid.down('splitbutton') && grid.down('splitbutton').hideMenu && grid.down('splitbutton').hideMenu();
        store.clearFilter(true);
        if (filters.length) { store.addFilter(filters, true); }
        store.loadPage(1);
    },

    /* The level of the dossier window: dossiers, a dossier's folders, a folder's documents. */
    dossier: function (cmp) {
        var g = cmp && !cmp.isXType('grid') && cmp.up ? (cmp.up('grid') || cmp) : cmp;
        return { DossierKind: (g && g.DossierKind) || 'dossiers', DossierSerial: (g && g.DossierSerial) || '', SysRecordFolder: g && g.SysRecordFolder !== undefined ? g.SysRecordFolder : -1 };
    },

    dossierLoad: function (grid, kind) {
        grid.DossierKind = kind;
        grid.getStore().clearFilter(true);
        grid.getStore().sorters.clear();
        grid.getStore().loadPage(1);
    },

    dossierOpen: function (grid, record) {
        switch (this.dossier(grid).DossierKind) {
            case 'dossiers': grid.DossierSerial = record.get('SYS_SERIALE'); this.dossierLoad(grid, 'folders'); break;
            case 'folders': grid.SysRecordFolder = record.get('SYS_RECORD'); this.dossierLoad(grid, 'documents'); break;
            default: this.dossierDocuments(grid, 'App.Viewer'); break;
        }
    },

    dossierBack: function (grid) {
        switch (this.dossier(grid).DossierKind) {
            case 'documents': grid.SysRecordFolder = -1; this.dossierLoad(grid, 'folders'); break;
            case 'folders': grid.DossierSerial = ''; this.dossierLoad(grid, 'dossiers'); break;
        }
    },

    /* The selected documents of a folder, to the viewer or the download of the page (message bus). */
    dossierDocuments: function (grid, bus) {
        var docs = [];
        if (this.dossier(grid).DossierKind !== 'documents') { return; }
        Ext.each(grid.getSelectionModel().getSelection(), function (r) { docs.push({ SYS_SERIALE: r.get('SYS_SERIALE'), SYS_RECORD: String(r.get('SYS_RECORD')) }); });
        if (docs.length) { Ext.net.Bus.publish(bus, { DocumentsData: Ext.encode(docs) }); }
    },

    /* Page layout: the master pages of PublicWebMethods.SaveUserView. */
    layouts: [['Default', 'Standard'], ['Iconless', 'Senza icone'], ['Headerless', 'Senza intestazione'], ['Maximized', 'Massimizzato'],
        ['LeftCommandsMaximized', 'Comandi a sinistra'], ['RightCommandsMaximized', 'Comandi a destra']],

    saveView: function (name) {
        Ext.Ajax.request({ url: Ext.net.root + 'PublicWebMethods.asmx/SaveUserView', jsonData: { name: name }, callback: function () { window.location.reload(); } });
    },

    showViewMenu: function () {
        var me = this, menu = Ext.create('Ext.menu.Menu', { items: Ext.Array.map(me.layouts, function (l) { return { text: l[1], handler: function () { me.saveView(l[0]); } }; }) });
        menu.showAt(Ext.get(document.activeElement || document.body).getXY());
    }
};

/* Selects (without events) and shows the row of a grid: the current choices of ThemePanel. */
function selectGridRow(gridId, index) {
    var g = Ext.net.get(gridId);
    if (!g) { return; }
    g.getSelectionModel().select(index, false, true);
    if (g.rendered) { g.getView().focusRow(index); }
}

DocPortal.Theme = {
    /* The name of the selected row of a theme grid. */
    selected: function (grid) {
        var s = grid.getSelectionModel().getSelection();
        return s.length ? s[0].get('Name') : '';
    }
};

Ext.onReady(function () {
    Ext.net.root = Ext.net.root || (document.querySelector('link[href*="Content/css/site.css"]') ? document.querySelector('link[href*="Content/css/site.css"]').getAttribute('href').replace(/Content\/css\/site\.css.*$/, '') : '/');
    Ext.net.Bus.subscribe('App.View', function () { DocPortal.Windows.showViewMenu(); });
});
/* ==== end of Windows (step 12) ==== */
