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
        panel.update(tpl.apply(Ext.Array.map(this.windows, function (w) { return { id: w.id, title: w.title }; })));
    },

    onOpen: function (name, data) {
        var w = data && data.Window;
        this.windows = Ext.Array.filter(this.windows, function (x) { return !x.destroyed; }); /* a window shown again replaces the destroyed one */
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

/* ===== Archive window: ArchivioCtl and the widgets it uses (MMAbstractWindow, MMAbstractGrid, PageSizeChanger,
   ArchivioIdx, ArchivioSort, Scheda, SchedaPanel, AnyControl, WindowDizionario), fed by Handlers/ArchivioHandler.ashx and
   Handlers/DizionarioDataHandler.ashx; grid preferences through PublicWebMethods.asmx (HttpPost). ===== */
DocPortal.ws = function (method, params, fn) {
    Ext.Ajax.request({ url: '/PublicWebMethods.asmx/' + method, method: 'POST', params: params || {},
        callback: function (o, ok, r) { var v = null; try { v = Ext.decode(r.responseText, true); } catch (e) { } if (fn) { fn(ok, v); } } });
};
DocPortal.res = function (key, def) { return (DocPortal.Locale && DocPortal.Locale[key]) || def; };

/* A window that can move its content to another page (tool "open in a new location": openNewLocationClick). */
Ext.define('MMAbstractWindow', {
    extend: 'Ext.window.Window',
    alias: 'widget.mmabstractwindow',
    hideMode: 'offsets', /* the content hosted in a hidden window (admin check before showing) still lays out */
    showOpenInNewLocation: false,
    locationNewUrl: '',
    closeAfterOpenInNewLocation: true,
    initComponent: function () {
        var me = this;
        if (me.showOpenInNewLocation) {
            me.tools = (me.tools || []).concat([{ type: 'right', itemId: 'toolNewLocation', tooltip: DocPortal.res('OpenNewLocation', 'Apri in una nuova pagina'),
                handler: function () { if (me.fireEvent('openNewLocationClick', me) !== false && me.locationNewUrl) { me.openNewLocation(); } } }]);
        }
        me.callParent(arguments);
    },
    newLocationParams: function () { return {}; },
    openNewLocation: function () {
        var me = this, p = Ext.apply({ winName: 'w' + Ext.id().replace(/\W/g, '') }, me.newLocationParams()),
            w = window.open(me.locationNewUrl + (me.locationNewUrl.indexOf('?') < 0 ? '?' : '&') + Ext.Object.toQueryString(p), p.winName);
        if (w && me.closeAfterOpenInNewLocation) { me.close(); }
        return w;
    }
});
Ext.define('MMWindow', { extend: 'MMAbstractWindow', alias: 'widget.mmwindow' });

/* Grid with the helpers the server calls (autoResizeColumn(s), selectRowByIndex, hideView/showView). */
Ext.define('MMAbstractGrid', {
    extend: 'Ext.grid.Panel',
    alias: 'widget.mmabstractgrid',
    autoResizeColumn: function (col) { if (col && col.autoSize) { col.autoSize(); } },
    autoResizeColumnByIndex: function (i) { this.autoResizeColumn(this.getColumns()[i]); },
    autoResizeColumns: function () { Ext.each(this.getColumns(), this.autoResizeColumn, this); },
    selectRowByIndex: function (i) { if (this.getStore().getCount() > i) { this.getSelectionModel().select(i); } },
    hideView: function () { this.getView().hide(); },
    showView: function () { this.getView().show(); },
    /* Columns the server sends with isWidthSet "False" (no width kept by the user) take the width of their content once,
       without a columnresize event (that keeps a width the user chose). */
    initComponent: function () {
        this.callParent(arguments);
        this.mon(this.getStore(), 'load', function () {
            this.suspendEvent('columnresize');
            Ext.each(this.getColumns(), function (c) { if (c.isWidthSet === 'False' && c.rendered && this.getStore().getCount()) { c.isWidthSet = 'Auto'; c.autoSize(); } }, this);
            this.resumeEvent('columnresize');
        }, this, { buffer: 20 });
    }
});

/* Records per page of the paging toolbar it plugs into: afterRender(item), afterChange(item, e); stateful: kept per user. */
Ext.define('PageSizeChanger', {
    extend: 'Ext.plugin.Abstract',
    alias: 'plugin.pagesizechanger',
    mixins: { observable: 'Ext.mixin.Observable' },
    constructor: function (config) { this.mixins.observable.constructor.call(this, config); this.callParent(arguments); },
    pageSizes: [10, 20, 25, 40, 50, 100],
    defaultValue: 10,
    stateful: false,
    init: function (bar) {
        var me = this;
        me.bar = bar;
        me.combo = Ext.widget('combo', { width: 70, editable: false, queryMode: 'local', value: me.defaultValue, store: me.pageSizes,
            listeners: { select: function (c) { me.change(c.getValue(), true); } } });
        bar.add(['-', DocPortal.res('RecordPerPage', 'Record per pagina'), me.combo]);
        bar.on('afterrender', function () {
            if (me.stateful) { DocPortal.ws('GetRecordPerPage', {}, function (ok, v) { if (ok && v && v.value) { me.setComboValue(v.value); me.change(v.value, false); } me.ready = true; me.fireEvent('ready', me); }); } else { me.ready = true; }
            me.fireEvent('afterRender', me);
        }, me, { single: true });
    },
    setComboValue: function (v) { this.combo.setValue(v); },
    change: function (v, save) {
        var me = this, store = me.bar.getStore();
        if (save && me.stateful) { DocPortal.ws('SetRecordPerPage', { recordPerPage: v }); }
        if (store && store.getPageSize() !== v) {
            store.setPageSize(v);
            if (store.isLoading()) { store.on('load', function () { store.loadPage(1); }, null, { single: true }); } else if (store.isLoaded() || save) { store.loadPage(1); }
        }
        me.fireEvent('afterChange', me, v);
    }
});

/* Choice of the archive's start index: confirmIndex(item, index, name), cancelIndex(item). */
Ext.define('ArchivioIdx', {
    extend: 'MMAbstractWindow',
    alias: 'widget.archivioidx',
    indexesList: '[]', index: -1, closeOnCancel: true, closeOnConfirm: true,
    width: 320, height: 280, modal: true, layout: 'fit',
    initComponent: function () {
        var me = this, list = Ext.isString(me.indexesList) ? Ext.decode(me.indexesList, true) || [] : me.indexesList;
        me.title = me.title || DocPortal.res('IndexTitle', 'Indice');
        me.items = [{ xtype: 'grid', hideHeaders: true, store: { fields: ['Index', 'Name'], data: list }, columns: [{ dataIndex: 'Name', flex: 1 }],
            listeners: { viewready: function (g) { var r = g.getStore().findRecord('Index', me.index, 0, false, true, true); if (r) { g.getSelectionModel().select(r); } },
                itemdblclick: function () { me.confirm(); } } }];
        me.buttons = [{ text: DocPortal.res('Cancel', 'Annulla'), handler: function () { me.fireEvent('cancelIndex', me); if (me.closeOnCancel) { me.close(); } } },
            { text: DocPortal.res('Confirm', 'Conferma'), handler: function () { me.confirm(); } }];
        me.callParent(arguments);
    },
    confirm: function () {
        var r = this.down('grid').getSelectionModel().getSelection()[0];
        if (!r) { return; }
        this.fireEvent('confirmIndex', this, r.get('Index'), r.get('Name'));
        if (this.closeOnConfirm) { this.close(); }
    }
});

/* Sort condition ("[Field] DESC, [Other]") edited as rows of field and direction: confirmSort(item, condition), clearSort(item), cancelSort(item). */
Ext.define('ArchivioSort', {
    extend: 'MMAbstractWindow',
    alias: 'widget.archiviosort',
    serial: '', fieldsName: '[]', sortCondition: '', commitAfterEdit: true,
    width: 420, height: 300, modal: true, layout: 'fit',
    statics: {
        parse: function (cond) {
            return Ext.Array.map(Ext.Array.filter((cond || '').split(','), function (s) { return Ext.String.trim(s).length > 0; }), function (s) {
                var m = /^\s*\[?([^\]]+?)\]?\s*(ASC|DESC)?\s*$/i.exec(s);
                return { property: m[1], direction: (m[2] || 'ASC').toUpperCase() };
            });
        },
        format: function (sorters) { return Ext.Array.map(sorters, function (s) { return '[' + s.property + '] ' + s.direction; }).join(', '); }
    },
    initComponent: function () {
        var me = this, fields = Ext.isString(me.fieldsName) ? Ext.decode(me.fieldsName, true) || [] : me.fieldsName;
        me.title = me.title || DocPortal.res('SortTitle', 'Ordinamento');
        me.items = [{ xtype: 'grid', plugins: { ptype: 'cellediting', clicksToEdit: 1 },
            store: { fields: ['property', 'direction'], data: ArchivioSort.parse(me.sortCondition) },
            columns: [{ text: DocPortal.res('Field', 'Campo'), dataIndex: 'property', flex: 1, editor: { xtype: 'combo', store: fields, editable: false, queryMode: 'local' } },
                { text: DocPortal.res('Direction', 'Verso'), dataIndex: 'direction', width: 110, editor: { xtype: 'combo', store: ['ASC', 'DESC'], editable: false } },
                { itemId: 'colRemove', width: 30, renderer: function () { return '<span style="cursor:pointer">&#10006;</span>'; } }],
            listeners: { cellclick: function (v, td, ci, r) { if (v.getHeaderCt().getHeaderAtIndex(ci).itemId === 'colRemove') { v.getStore().remove(r); } } },
            tbar: [{ text: DocPortal.res('Add', 'Aggiungi'), handler: function () { me.down('grid').getStore().add({ property: fields[0], direction: 'ASC' }); } }] }];
        me.buttons = [{ text: DocPortal.res('Clear', 'Pulisci'), handler: function () { me.down('grid').getStore().removeAll(); me.fireEvent('clearSort', me); me.close(); } },
            { text: DocPortal.res('Cancel', 'Annulla'), handler: function () { me.fireEvent('cancelSort', me); me.close(); } },
            { text: DocPortal.res('Confirm', 'Conferma'), handler: function () { me.fireEvent('confirmSort', me, me.getCondition()); me.close(); } }];
        me.callParent(arguments);
    },
    getCondition: function () {
        var s = [];
        this.down('grid').getStore().each(function (r) { if (r.get('property')) { s.push({ property: r.get('property'), direction: r.get('direction') || 'ASC' }); } });
        return ArchivioSort.format(s);
    }
});

/* Dictionary pick-list of a field (DizionarioDataHandler GetData): confirmChoice(item, field, value), value of the column fieldToFind. */
Ext.define('WindowDizionario', {
    extend: 'MMAbstractWindow',
    alias: 'widget.windowdizionario',
    serial: '', field: '', fieldToFind: '', json: '[]', valuePreset: '',
    width: 600, height: 300, modal: true, layout: 'fit',
    initComponent: function () {
        var me = this;
        me.title = me.title || me.field;
        me.items = [{ xtype: 'grid', store: { fields: [], proxy: { type: 'ajax', url: '/Handlers/DizionarioDataHandler.ashx', extraParams: { serial: me.serial, field: me.field },
            reader: { type: 'json', rootProperty: 'Items', totalProperty: 'Total', keepRawData: true } }, autoLoad: true, listeners: { load: me.onLoad, scope: me } },
            columns: [], listeners: { itemdblclick: function () { me.confirm(); } } }];
        me.buttons = [{ text: DocPortal.res('Cancel', 'Annulla'), handler: function () { me.close(); } },
            { text: DocPortal.res('Confirm', 'Conferma'), handler: function () { me.confirm(); } }];
        me.callParent(arguments);
    },
    onLoad: function (store, recs, ok) {
        var me = this, raw = store.getProxy().getReader().rawData || {}, g = me.down('grid'), first = (raw.Items || [])[0], cols = [];
        if (raw.Result === false) { Ext.Msg.alert(me.title, raw.Message); me.close(); return; }
        me.fieldToFind = raw.FieldToFind || me.fieldToFind;
        if (raw.Description) { me.setTitle(raw.Description); }
        Ext.Object.each(first || {}, function (k) { if (k !== 'id') cols.push({ text: k, dataIndex: k, flex: k === me.fieldToFind ? 0 : 1, width: 120 }); });
        g.reconfigure(null, cols);
        if (me.valuePreset) { var r = store.findRecord(me.fieldToFind, me.valuePreset, 0, false, false, true); if (r) { g.getSelectionModel().select(r); } }
    },
    confirm: function () {
        var r = this.down('grid').getSelectionModel().getSelection()[0];
        if (!r) { return; }
        this.fireEvent('confirmChoice', this, this.field, String(r.get(this.fieldToFind)));
        this.close();
    }
});

/* A field of a scheda form: the server builds its inner field; clear() empties it. */
Ext.define('AnyControl', {
    extend: 'Ext.panel.Panel',
    alias: 'widget.anycontrol',
    border: false,
    clear: function () { Ext.each(this.query('[isFormField]'), function (f) { f.reset(); }); },
    getValue: function () { var f = this.down('[isFormField]'); return f ? f.getValue() : null; }
});

/* The fields of an archive as rows (name, value) with dictionary pick-lists: the filter of ArchivioCtl.
   json: [{Field, Value}]; events beforeAddItem(item, field, name), changeItemValue(item, field, name, value);
   the values are posted in the hidden field <id>Values. */
Ext.define('Scheda', {
    extend: 'Ext.grid.Panel',
    alias: 'widget.scheda',
    serial: '', json: '[]', enableDictionary: true, controlLabelWidth: 150, widthDictionary: 600, heightDictionary: 300, recordPerPage: 10,
    hideHeaders: true,
    initComponent: function () {
        var me = this;
        me.store = { fields: ['Field', 'Value', 'Kind'], data: Ext.isString(me.json) ? Ext.decode(me.json, true) || [] : me.json };
        me.plugins = [{ ptype: 'cellediting', clicksToEdit: 1, listeners: { edit: function (ed, c) { me.fireEvent('changeItemValue', me, c.record, c.record.get('Field'), c.value); me.syncValues(); } } }];
        me.columns = [{ dataIndex: 'Field', width: me.controlLabelWidth, tdCls: 'mm-scheda-label' },
            { dataIndex: 'Value', flex: 1, editor: { xtype: 'textfield' } }];
        if (me.enableDictionary && me.serial) {
            me.columns.push({ itemId: 'colDiz', width: 26, tooltip: DocPortal.res('Dictionary', 'Dizionario'),
                renderer: function () { return '<span class="mm-scheda-diz" style="cursor:pointer">&#9776;</span>'; } });
            me.on('cellclick', function (v, td, ci, r) { if (v.getHeaderCt().getHeaderAtIndex(ci).itemId === 'colDiz') { me.openDictionary(r); } });
        }
        me.callParent(arguments);
        me.on('afterrender', me.syncValues, me);
    },
    setFields: function (fields) {
        var me = this, rows = [];
        Ext.each(fields, function (f) { if (me.fireEvent('beforeAddItem', me, f, f.Name) !== false) { rows.push({ Field: f.Name, Value: '', Kind: f.Kind }); } });
        me.getStore().loadData(rows);
        me.syncValues();
    },
    openDictionary: function (r) {
        var me = this;
        Ext.create('WindowDizionario', { serial: me.serial, field: r.get('Field'), valuePreset: r.get('Value'), width: me.widthDictionary, height: me.heightDictionary,
            listeners: { confirmChoice: function (w, field, value) { r.set('Value', value); r.commit(); me.fireEvent('changeItemValue', me, r, field, value); me.syncValues(); } } }).show();
    },
    getValues: function (compiledOnly) {
        var v = [];
        this.getStore().each(function (r) { if (!compiledOnly || (r.get('Value') !== '' && r.get('Value') !== null)) { v.push({ Field: r.get('Field'), Value: r.get('Value') }); } });
        return v;
    },
    clearValues: function () { this.getStore().each(function (r) { r.set('Value', ''); r.commit(); }); this.syncValues(); },
    syncValues: function () {
        var form = document.forms[0], name = (this.initialConfig.id || this.id) + 'Values', el;
        if (!form) { return; }
        el = form.elements[name];
        if (!el) { el = document.createElement('input'); el.type = 'hidden'; el.name = el.id = name; form.appendChild(el); }
        el.value = Ext.encode(this.getValues());
    }
});

/* The scheda of one record of an archive (serial, sysRecord): reloadData(), setSysRecord(n), setSerial(s). */
Ext.define('SchedaPanel', {
    extend: 'Ext.panel.Panel',
    alias: 'widget.schedapanel',
    serial: '', sysRecord: -1, layout: 'fit', border: false,
    initComponent: function () {
        this.items = [{ xtype: 'scheda', enableDictionary: false, serial: this.serial }];
        this.callParent(arguments);
        this.on('afterrender', this.reloadData, this);
    },
    setSysRecord: function (n) { this.sysRecord = n; this.reloadData(); },
    setSerial: function (s) { this.serial = s; this.down('scheda').serial = s; this.reloadData(); },
    reloadData: function () {
        var me = this;
        if (!me.serial || me.sysRecord < 0) { me.down('scheda').getStore().removeAll(); return; }
        Ext.Ajax.request({ url: '/Handlers/ArchivioHandler.ashx', params: { serial: me.serial, sysRecord: me.sysRecord, page: 1, limit: 1 }, success: function (r) {
            var d = Ext.decode(r.responseText, true) || {}, rec = Ext.Array.findBy(d.Items || [], function (i) { return i.SYS_RECORD == me.sysRecord; }), rows = [];
            Ext.Object.each(rec || {}, function (k, v) { rows.push({ Field: k, Value: v }); });
            me.down('scheda').getStore().loadData(rows);
        } });
    }
});

/* The archive window: the records of an archive for a page (ArchivioHandler), filter (Scheda), word search, sort (ArchivioSort),
   start index (ArchivioIdx), records per page (PageSizeChanger), columns kept per user (GETFIELD, PublicWebMethods). */
Ext.define('ArchivioCtl', {
    extend: 'MMAbstractWindow',
    alias: 'widget.archivioctl',
    serial: '', sysRecord: -1, isReadOnly: false, fileSize: 0,
    layout: 'border',
    initComponent: function () {
        var me = this;
        me.store = Ext.create('Ext.data.Store', { fields: [], remoteSort: true, remoteFilter: true, pageSize: 10, autoLoad: false,
            proxy: { type: 'ajax', url: '/Handlers/ArchivioHandler.ashx', extraParams: { serial: me.serial }, reader: { type: 'json', rootProperty: 'Items', totalProperty: 'Total', keepRawData: true } },
            listeners: { load: me.onLoad, scope: me } });
        me.scheda = Ext.create('Scheda', { id: me.id + '_scheda', region: 'west', width: 320, split: true, collapsible: true, collapsed: true,
            title: DocPortal.res('Filter', 'Filtro'), serial: me.serial, enableDictionary: true,
            bbar: ['->', { text: DocPortal.res('Clear', 'Pulisci'), itemId: 'cmdClearFilter', handler: function () { me.scheda.clearValues(); me.applyFilter(); } },
                { text: DocPortal.res('Search', 'Cerca'), itemId: 'cmdConfirmFilter', handler: function () { me.applyFilter(); } }] });
        me.grid = Ext.create('MMAbstractGrid', { region: 'center', store: me.store, columns: [], enableColumnMove: true, columnLines: true, selModel: { mode: 'MULTI' },
            tbar: { overflowHandler: 'scroller', items: [{ text: DocPortal.res('Filter', 'Filtro'), itemId: 'cmdFilter', iconCls: 'x-fa fa-filter', handler: function () { me.scheda.toggleCollapse(); } },
                { xtype: 'textfield', itemId: 'txtWord', emptyText: DocPortal.res('SearchWord', 'Cerca parola'), width: 180,
                    listeners: { specialkey: function (f, e) { if (e.getKey() === e.ENTER) { me.search(f.getValue()); } } } },
                { iconCls: 'x-fa fa-search', itemId: 'cmdWord', handler: function () { me.search(me.grid.down('#txtWord').getValue()); } },
                '-', { text: DocPortal.res('Sort', 'Ordina'), itemId: 'cmdSort', iconCls: 'x-fa fa-sort', handler: me.showSort, scope: me },
                { text: DocPortal.res('Index', 'Indice'), itemId: 'cmdIndex', iconCls: 'x-fa fa-list-ol', handler: me.showIndex, scope: me },
                '->', { text: DocPortal.res('ResetLayout', 'Ripristina colonne'), itemId: 'cmdResetLayout', iconCls: 'x-fa fa-undo', handler: me.resetLayout, scope: me }] },
            bbar: { xtype: 'pagingtoolbar', store: me.store, displayInfo: true, plugins: [Ext.create('PageSizeChanger', { stateful: true })] },
            listeners: { columnresize: me.onColumnResize, columnhide: me.onColumnHide, columnshow: me.onColumnShow, columnmove: me.onColumnMove, scope: me } });
        me.items = [me.scheda, me.grid];
        me.layout = 'border';
        me.callParent(arguments);
        me.on('afterrender', me.loadFields, me, { single: true });
    },
    newLocationParams: function () { return { serial: this.serial, name: this.title || this.serial }; },
    loadFields: function (then) {
        var me = this;
        Ext.Ajax.request({ url: '/Handlers/ArchivioHandler.ashx', params: { actionArchivio: 'GETFIELD', serial: me.serial }, success: function (r) {
            var fields = Ext.decode(r.responseText, true) || [], al = { '-1': 'center', '0': 'right', '1': 'left' };
            me.fields = fields;
            me.layoutEvents = false;
            me.grid.reconfigure(null, Ext.Array.map(fields, function (f) {
                var date = f.Type === 'System.DateTime';
                return { text: f.Name, dataIndex: f.Name, width: f.Width > 0 ? f.Width : 100, hidden: !f.IsVisible, align: al[f.Alignment] || 'left',
                    renderer: date ? function (v) { return v ? Ext.Date.format(Ext.Date.parse(v, 'Y-m-d\\TH:i:s'), 'd/m/Y') : ''; } : (f.Type === 'System.Boolean' ? function (v) { return v === true ? '&#10004;' : ''; } : Ext.util.Format.htmlEncode) };
            }));
            me.layoutEvents = true;
            me.scheda.setFields(Ext.Array.filter(fields, function (f) { return f.IsVisible; }));
            /* the first page waits for the records per page kept for the user (one load, not two) */
            var psc = me.grid.down('pagingtoolbar').plugins[0], go = function () { me.refreshGrid(me.sysRecord); };
            if (then !== false) { if (psc.ready) { go(); } else { psc.on('ready', go, null, { single: true }); } }
        } });
    },
    onLoad: function (store, recs, ok) {
        var me = this, raw = store.getProxy().getReader().rawData || {};
        me.indexes = raw.Indexes || [];
        me.startIndex = raw.StartIndex;
        if (raw.Description && !me.title) { me.setTitle(raw.Description); }
        if (me.sysRecord > -1) { var i = store.findExact('SYS_RECORD', me.sysRecord); if (i >= 0) { me.grid.getSelectionModel().select(i); } me.sysRecord = -1; store.getProxy().setExtraParam('sysRecord', -1); }
    },
    refreshGrid: function (sysRecord) {
        this.sysRecord = sysRecord === undefined ? -1 : sysRecord;
        this.store.getProxy().setExtraParam('sysRecord', this.sysRecord);
        this.store.loadPage(1);
    },
    setFileSize: function (v) { this.fileSize = v; },
    applyFilter: function () {
        var me = this, f = Ext.Array.map(me.scheda.getValues(true), function (v) { return { property: v.Field, value: v.Value }; });
        me.grid.down('#txtWord').setValue('');
        me.store.getProxy().setExtraParam('word', '');
        me.store.clearFilter(true);
        if (f.length) { me.store.addFilter(f, true); }
        me.store.loadPage(1);
    },
    search: function (word) {
        this.store.getProxy().setExtraParam('word', word || '');
        this.store.loadPage(1);
    },
    showSort: function () {
        var me = this;
        Ext.create('ArchivioSort', { serial: me.serial, fieldsName: Ext.Array.map(me.fields || [], function (f) { return f.Name; }),
            sortCondition: ArchivioSort.format(Ext.Array.map(me.store.getSorters().getRange(), function (s) { return { property: s.getProperty(), direction: s.getDirection() }; })),
            listeners: { confirmSort: function (w, cond) { me.sortBy(ArchivioSort.parse(cond)); }, clearSort: function () { me.sortBy([]); } } }).show();
    },
    sortBy: function (sorters) {
        this.store.getSorters().clear();
        if (sorters.length) { this.store.sort(sorters); } else { this.store.loadPage(1); }
    },
    showIndex: function () {
        var me = this;
        Ext.create('ArchivioIdx', { indexesList: me.indexes || [], index: me.startIndex,
            listeners: { confirmIndex: function (w, index, name) {
                DocPortal.ws('SaveArchivioIndex', { serial: me.serial, name: name }, function () { me.sortBy([]); });
            } } }).show();
    },
    resetLayout: function () {
        var me = this;
        DocPortal.ws('ResetLayout', { serial: me.serial }, function () { me.loadFields(false); });
    },
    onColumnResize: function (ct, col, width) {
        if (this.layoutEvents && col.dataIndex) { DocPortal.ws('SaveColumnWidth', { serial: this.serial, name: col.dataIndex, width: width }); }
    },
    onColumnHide: function (ct, col) { if (this.layoutEvents && col.dataIndex) { DocPortal.ws('SaveColumnVisibility', { serial: this.serial, name: col.dataIndex, visibility: false }); } },
    onColumnShow: function (ct, col) { if (this.layoutEvents && col.dataIndex) { DocPortal.ws('SaveColumnVisibility', { serial: this.serial, name: col.dataIndex, visibility: true }); } },
    onColumnMove: function (ct, col, from, to) {
        /* the server places the column before the 1-based index it had in the old order, hidden columns counted
           (from and to count the visible ones only; the direction is the same) */
        var at = Ext.Array.indexOf(this.grid.getColumns(), col);
        if (this.layoutEvents && col.dataIndex) { DocPortal.ws('SwapColumnPosition', { serial: this.serial, name: col.dataIndex, toIdx: (to > from ? at + 1 : at) + 1 }); }
    }
});
/* ===== end of the archive window ===== */
/* ==== Windows: dossiers, event log, theme, page layout ==== */
DocPortal.Windows = {
    /* Fields of the event log filter (LogViewerGrid) and the SYS_LOG columns they filter. */
    logFields: { txtLogId: 'ID_LOG', txtLogData: 'DATA', txtLogHost: 'HOST', txtLogUtente: 'UTENTE', txtLogDescrizione: 'DESCRIZIONE',
        txtLogSeriale: 'SERIALE', txtLogRecord: 'RECORD', txtLogFileName: 'FILENAME' },

    /* Applies (or clears) the filter of a form on the remote store of a grid: the column of a field of a SchedaFormPanel
       is in the id of its AnyControl ("any" + column + form id). */
    filter: function (grid, form, clear) {
        var store = grid.getStore(), filters = [], me = this, any = new RegExp('_any(.+)' + form.id.split('_').pop() + '$');
        Ext.each(form.query('[isFormField]'), function (f) {
            var id = f.getItemId ? f.getItemId() : f.id, v, p = null, own = f.up('anycontrol'), m = own && any.exec(own.id);
            if (clear) { f.reset(); return; }
            v = f.getValue();
            if (v === null || v === undefined || v === '') { return; }
            if (Ext.isDate(v)) { v = Ext.Date.format(v, 'd/m/Y'); }
            Ext.Object.each(me.logFields, function (k, col) { if (id === k || Ext.String.endsWith(id, '_' + k)) { p = col; } });
            filters.push({ property: p || (m && m[1]) || f.fieldLabel, value: String(v) });
        });
        grid.down('splitbutton') && grid.down('splitbutton').hideMenu && grid.down('splitbutton').hideMenu();
        store.clearFilter(true);
        if (filters.length) { store.addFilter(filters, true); }
        store.loadPage(1);
    },

    /* The dossier grid of a component: the grid itself, or its view (whose item events Ext JS relays). */
    dossierGrid: function (cmp) { return cmp && !cmp.isXType('grid') && cmp.up ? (cmp.up('grid') || cmp) : cmp; },

    /* The level of the dossier window: dossiers, a dossier's folders, a folder's documents. */
    dossier: function (cmp) {
        var g = this.dossierGrid(cmp);
        return { DossierKind: (g && g.DossierKind) || 'dossiers', DossierSerial: (g && g.DossierSerial) || '', SysRecordFolder: g && g.SysRecordFolder !== undefined ? g.SysRecordFolder : -1 };
    },

    dossierLoad: function (grid, kind) {
        grid.DossierKind = kind;
        grid.getStore().clearFilter(true);
        grid.getStore().sorters.clear();
        grid.getStore().loadPage(1);
    },

    dossierOpen: function (grid, record) {
        grid = this.dossierGrid(grid);
        switch (this.dossier(grid).DossierKind) {
            case 'dossiers': grid.DossierSerial = record.get('SYS_SERIALE'); this.dossierLoad(grid, 'folders'); break;
            case 'folders': grid.SysRecordFolder = record.get('SYS_RECORD'); this.dossierLoad(grid, 'documents'); break;
            default: this.dossierDocuments(grid, 'Archivio.Viewer'); break;
        }
    },

    dossierBack: function (grid) {
        grid = this.dossierGrid(grid);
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
        if (docs.length) { Ext.net.Bus.publish(bus, { DocumentsData: docs }); }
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
/* ==== end of Windows ==== */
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

/* Before a new viewer is rendered (render true) closes the open ones; the viewers rebuilt on each request (render false) stay. */
function closeAllViewer(render) {
    if (!render) { return; }
    Ext.each(Ext.ComponentQuery.query('window[id*=viewer_]'), function (w) { w.close(); });
}

function openPdfNewWindow(url) {
    var w = window.open(url, '_blank');
    return !!w;
}

/* ===== Documents: viewer (ViewerPanel: TIFF pages, zoom, rotation), download (DownloadGrid, DownloadHandler),
   new record with its file (ArchivioNewRecord, UploadPanel family, UploadFileHandler, ADDRECORD), record deletion
   (REMOVERECORDS), linked documents (ArchivioDocLinks, GETDOCLINKS) and second file (SAVEDOCIMAGE), as buttons of the
   archive window. The page's MessageBus events Archivio.Viewer and Archivio.Download reach AuthenticatedBasePage. ===== */
DocPortal.Documents = {
    handler: '/Handlers/ArchivioHandler.ashx',
    data: function (serial, recs) { return Ext.Array.map(recs, function (r) { return { SYS_SERIALE: serial, SYS_RECORD: String(r.get('SYS_RECORD')) }; }); },
    view: function (serial, recs) { if (recs.length) { Ext.net.Bus.publish('Archivio.Viewer', { DocumentsData: DocPortal.Documents.data(serial, recs) }); } },
    download: function (serial, recs) { if (recs.length) { Ext.net.Bus.publish('Archivio.Download', { DocumentsData: DocPortal.Documents.data(serial, recs) }); } },
    downloadSelected: function (grid) {
        Ext.each(grid.getSelectionModel().getSelection(), function (r) {
            window.open('/Handlers/DownloadHandler.ashx?' + Ext.Object.toQueryString({ serial: r.get('SysSeriale'), record: r.get('SysRecord'), index: r.get('Index') }), '_blank');
        });
        var w = grid.up('window'); if (w) { w.close(); }
    },
    /* Sends a file as the raw request body (header X-File-Name) to UploadFileHandler; fn(ok, message). */
    upload: function (url, file, fn) {
        var xhr = new XMLHttpRequest();
        xhr.open('POST', url || '/Handlers/UploadFileHandler.ashx', true);
        xhr.setRequestHeader('X-File-Name', encodeURIComponent(file.name));
        xhr.setRequestHeader('Content-Type', 'application/binary');
        xhr.onload = function () { var r = Ext.decode(xhr.responseText, true) || {}; fn(xhr.status === 200 && r.success === true, r.message || xhr.statusText); };
        xhr.onerror = function () { fn(false, xhr.statusText || 'Upload error'); };
        xhr.send(file);
    },
    remove: function (ctl, recs) {
        if (!recs.length) { return; }
        Ext.Msg.confirm(DocPortal.res('DeleteRecords', 'Cancella'), DocPortal.res('DeleteRecordsConfirm', 'Cancellare i record selezionati?'), function (b) {
            if (b !== 'yes') { return; }
            Ext.Ajax.request({ url: DocPortal.Documents.handler, params: { actionArchivio: 'REMOVERECORDS', serial: ctl.serial, sysRecords: Ext.Array.map(recs, function (r) { return r.get('SYS_RECORD'); }).join(',') },
                callback: function (o, ok, r) {
                    var res = Ext.decode(r.responseText, true) || {};
                    if (!res.Result) { Ext.Msg.alert(DocPortal.res('Error', 'Errore'), Ext.String.htmlEncode(DocPortal.res(res.Message, res.Message || r.statusText))); }
                    ctl.refreshGrid(-1);
                } });
        });
    },
    links: function (ctl, rec) {
        Ext.create('MMWindow', { title: DocPortal.res('DocLinks', 'Documenti collegati') + ' - ' + rec.get('SYS_DESCR'), width: 640, height: 320, layout: 'fit', modal: true,
            items: [{ xtype: 'archiviodoclinks', serial: ctl.serial, sysRecord: rec.get('SYS_RECORD') }] }).show();
    },
    secondFile: function (ctl, rec) {
        var w = Ext.create('MMWindow', { title: DocPortal.res('SecondFile', 'Secondo file') + ' - ' + rec.get('SYS_DESCR'), width: 420, modal: true, bodyPadding: 10,
            items: [{ xtype: 'filefield', itemId: 'file', anchor: '100%', buttonText: '...' }],
            buttons: [{ text: DocPortal.res('Confirm', 'Conferma'), itemId: 'cmdSave', handler: function () {
                var f = w.down('#file').fileInputEl.dom.files[0];
                if (!f) { return; }
                w.setLoading(true);
                DocPortal.Documents.upload(null, f, function (ok, msg) {
                    if (!ok) { w.setLoading(false); Ext.Msg.alert(DocPortal.res('Error', 'Errore'), Ext.String.htmlEncode(msg)); return; }
                    Ext.Ajax.request({ url: DocPortal.Documents.handler, params: { actionArchivio: 'SAVEDOCIMAGE', serial: ctl.serial, sysRecord: rec.get('SYS_RECORD'), fileName: f.name },
                        callback: function () { w.close(); ctl.refreshGrid(rec.get('SYS_RECORD')); } });
                });
            } }] });
        w.show();
    }
};

/* The archive window's document buttons: view, download, new record, delete, linked documents, second file. */
Ext.define('DocPortal.ArchivioCtlDocuments', {
    override: 'ArchivioCtl',
    initComponent: function () {
        var me = this, sel = function () { return me.grid.getSelectionModel().getSelection(); }, one = function (fn) { return function () { var s = sel(); if (s.length) { fn(me, s[0]); } }; };
        me.callParent(arguments);
        me.grid.getDockedItems('toolbar[dock="top"]')[0].insert(5, ['-',
            { text: DocPortal.res('View', 'Visualizza'), itemId: 'cmdView', iconCls: 'x-fa fa-eye', handler: function () { DocPortal.Documents.view(me.serial, sel()); } },
            { text: DocPortal.res('Download', 'Scarica'), itemId: 'cmdDownload', iconCls: 'x-fa fa-download', handler: function () { DocPortal.Documents.download(me.serial, sel()); } },
            { text: DocPortal.res('DocLinks', 'Collegati'), itemId: 'cmdDocLinks', iconCls: 'x-fa fa-link', handler: one(DocPortal.Documents.links) },
            { text: DocPortal.res('NewRecord', 'Nuovo'), itemId: 'cmdNewRecord', iconCls: 'x-fa fa-plus', hidden: me.isReadOnly, handler: function () {
                Ext.create('ArchivioNewRecord', { serial: me.serial, fields: me.fields, listeners: { addComplete: function (w, ok) { if (ok) { me.refreshGrid(-1); } } } }).show();
            } },
            { text: DocPortal.res('SecondFile', 'Secondo file'), itemId: 'cmdSecondFile', iconCls: 'x-fa fa-paperclip', hidden: me.isReadOnly, handler: one(DocPortal.Documents.secondFile) },
            { text: DocPortal.res('DeleteRecords', 'Cancella'), itemId: 'cmdDelete', iconCls: 'x-fa fa-trash', hidden: me.isReadOnly, handler: function () { DocPortal.Documents.remove(me, sel()); } }]);
        me.grid.on('itemdblclick', function (g, rec) { DocPortal.Documents.view(me.serial, [rec]); });
    }
});

/* Linked documents of a record (GETDOCLINKS), paged. */
Ext.define('ArchivioDocLinks', {
    extend: 'Ext.grid.Panel',
    alias: 'widget.archiviodoclinks',
    serial: '', sysRecord: -1, level: 1,
    initComponent: function () {
        var me = this;
        me.store = Ext.create('Ext.data.Store', { fields: [], pageSize: 20, remoteSort: true,
            proxy: { type: 'ajax', url: DocPortal.Documents.handler, reader: { type: 'json', rootProperty: 'Items', totalProperty: 'Total' } },
            listeners: { load: function (s, recs) {
                var first = recs && recs[0];
                if (first && !me.columnsSet) { me.columnsSet = true; me.reconfigure(null, Ext.Array.map(Ext.Array.difference(Ext.Object.getKeys(first.getData()), [first.idProperty || 'id']), function (k) { return { text: k, dataIndex: k, flex: 1 }; })); }
            } } });
        me.columns = [];
        me.bbar = { xtype: 'pagingtoolbar', store: me.store, displayInfo: true };
        me.callParent(arguments);
        me.on('itemdblclick', function (g, rec) { if (rec.get('SYS_SERIALE')) { Ext.net.Bus.publish('Archivio.Viewer', { DocumentsData: [{ SYS_SERIALE: rec.get('SYS_SERIALE'), SYS_RECORD: String(rec.get('SYS_RECORD')) }] }); } });
        me.on('afterrender', function () { me.refreshLinks(me.serial, me.sysRecord); }, me, { single: true });
    },
    refreshLinks: function (serial, sysRecord, page) {
        var p = this.store.getProxy();
        this.serial = serial || this.serial; this.sysRecord = sysRecord === undefined ? this.sysRecord : sysRecord;
        p.setExtraParams({ actionArchivio: 'GETDOCLINKS', serial: this.serial, sysRecord: this.sysRecord, level: this.level });
        this.store.loadPage(page > 0 ? page : 1);
    },
    clearLinks: function () { this.store.removeAll(); }
});

/* Upload: a browse button, the queue of chosen files, an uploader that posts each file to uploadUrl. */
Ext.define('UploadBrowseButton', { extend: 'Ext.form.field.File', alias: 'widget.uploadbrowsebutton', buttonOnly: true, multiSelect: true,
    afterRender: function () { this.callParent(arguments); if (this.multiSelect) { this.fileInputEl.dom.multiple = true; } } });
Ext.define('UploadLegacyExtJsUploader', { extend: 'Ext.util.Observable', url: '',
    constructor: function (cfg) { Ext.apply(this, cfg); this.callParent(arguments); },
    uploadItem: function (file, fn) { DocPortal.Documents.upload(this.url, file, fn); } });
Ext.define('UploadPanel', {
    extend: 'Ext.grid.Panel',
    alias: 'widget.uploadpanel',
    uploadUrl: '', uploader: 'UploadLegacyExtJsUploader',
    initComponent: function () {
        var me = this;
        me.files = [];
        me.store = Ext.create('Ext.data.Store', { fields: ['name', 'size', 'status'] });
        me.columns = [{ text: 'File', dataIndex: 'name', flex: 1 }, { text: 'Byte', dataIndex: 'size', width: 90, align: 'right' }, { text: '', dataIndex: 'status', width: 90 }];
        me.tbar = [{ xtype: 'uploadbrowsebutton', itemId: 'browse', buttonText: DocPortal.res('Browse', 'Sfoglia...'), listeners: { change: me.onBrowse, scope: me } },
            { text: DocPortal.res('Remove', 'Rimuovi'), handler: function () { me.files = []; me.store.removeAll(); } }];
        me.callParent(arguments);
    },
    onBrowse: function (field) {
        var me = this;
        Ext.each(Ext.Array.from(field.fileInputEl.dom.files), function (f) { me.files.push(f); me.store.add({ name: f.name, size: f.size, status: '' }); });
    },
    /* Uploads the queue; fn(errorCount) after uploadComplete. */
    upload: function (fn) {
        var me = this, up = Ext.create(me.uploader, { url: me.uploadUrl }), i = 0, errors = 0,
            next = function () {
                if (i >= me.files.length) { me.fireEvent('uploadComplete', me, up, me.files, errors); if (fn) { fn(errors); } return; }
                var f = me.files[i], rec = me.store.getAt(i);
                up.uploadItem(f, function (ok, msg) {
                    rec.set('status', ok ? 'OK' : msg);
                    if (ok) { me.fireEvent('itemUploadSuccess', me, up, f, msg); } else { errors++; me.fireEvent('itemUploadFailure', me, up, f, msg); }
                    i++; next();
                });
            };
        next();
    }
});
Ext.define('ArchivioUploadPanel', { extend: 'UploadPanel', alias: 'widget.archiviouploadpanel', uploadUrl: '/Handlers/UploadFileHandler.ashx' });

/* A new record: its fields, its file, ADDRECORD; addComplete(item, result, message). */
Ext.define('ArchivioNewRecord', {
    extend: 'MMAbstractWindow',
    alias: 'widget.archivionewrecord',
    serial: '', fields: null,
    width: 560, height: 460, modal: true, layout: 'border',
    initComponent: function () {
        var me = this;
        me.title = me.title || DocPortal.res('NewRecord', 'Nuovo record');
        me.form = Ext.create('Ext.form.Panel', { region: 'center', scrollable: true, bodyPadding: 8, defaults: { anchor: '100%', labelWidth: 150 },
            items: Ext.Array.map(Ext.Array.filter(me.fields || [], function (f) { return f.IsVisible && !/^SYS_/i.test(f.Name) && !f.IsPrimaryKey; }), function (f) {
                return { xtype: f.Type === 'System.DateTime' ? 'datefield' : (f.Type === 'System.Boolean' ? 'checkbox' : 'textfield'), name: f.Name, fieldLabel: f.Name, format: 'd/m/Y' };
            }) });
        me.uploadPanel = Ext.create('ArchivioUploadPanel', { region: 'south', height: 150, split: true, title: 'File' });
        me.items = [me.form, me.uploadPanel];
        me.buttons = [{ text: DocPortal.res('Cancel', 'Annulla'), handler: function () { me.close(); } },
            { text: DocPortal.res('Confirm', 'Conferma'), itemId: 'cmdAddRecord', handler: me.save, scope: me }];
        me.callParent(arguments);
    },
    save: function () {
        var me = this;
        me.setLoading(true);
        me.uploadPanel.upload(function (errors) {
            if (errors) { me.setLoading(false); return; }
            var values = [], files = Ext.Array.map(me.uploadPanel.files, function (f, i) { return { Name: f.name, Type: 'File', Position: i === 0 ? 'SYS_FILENAME' : 'SYS_FILENAME2' }; });
            Ext.Object.each(me.form.getForm().getFieldValues(), function (k, v) { if (v !== null && v !== '') { values.push({ Field: k, Value: Ext.isDate(v) ? Ext.Date.format(v, 'Y-m-d') : String(v) }); } });
            Ext.Ajax.request({ url: DocPortal.Documents.handler, params: { actionArchivio: 'ADDRECORD', serial: me.serial, values: Ext.encode(values), files: Ext.encode(files) },
                callback: function (o, ok, r) {
                    var res = Ext.decode(r.responseText, true) || {};
                    me.setLoading(false);
                    me.fireEvent('addComplete', me, res.Result === true, res.Message);
                    if (res.Result === true) { me.close(); } else { Ext.Msg.alert(DocPortal.res('Error', 'Errore'), Ext.String.htmlEncode(res.Message || r.statusText)); }
                } });
        });
    }
});

/* Viewer of a TIFF: one page at a time (the page's PNG drawn by the server on the draw component), zoom, rotation. */
DocPortal.Viewer = {
    pages: function (bar) {
        var n = bar.getStore() ? bar.getStore().getCount() : 0, data = [], i, st;
        for (i = 1; i <= n; i++) { data.push({ page: i }); }
        st = Ext.create('Ext.data.Store', { fields: ['page'], pageSize: 1, proxy: { type: 'memory', enablePaging: true, data: data } });
        bar.bindStore(st);
        bar.on('afterrender', function () { st.loadPage(1); }, null, { single: true, delay: 50 });
    },
    ratio: function (bar) { var c = bar.down('combobox'); return c ? String(c.getValue()) : '1'; },
    draw: function (cmp) { return cmp.up('panel').down('draw'); },
    zoom: function (cmp, dir) {
        var bar = cmp.up('toolbar'), c = bar.down('combobox'), st = c.getStore(), i = st.find('field1', String(c.getValue()));
        if (i < 0) { i = st.findBy(function (r) { return String(r.get(c.valueField)) === String(c.getValue()); }); }
        if (dir) { i = Math.max(0, Math.min(st.getCount() - 1, i + dir)); c.setValue(st.getAt(i).get(c.valueField)); }
        resize(DocPortal.Viewer.draw(cmp).id, parseFloat(c.getValue()));
    },
    rotate: function (cmp, deg) {
        var d = DocPortal.Viewer.draw(cmp);
        d.rotation = ((d.rotation || 0) + deg + 360) % 360;
        resize(d.id, d.ratio || 1);
    }
};

function removeAllSprite(id) {
    var d = Ext.net.get(id);
    if (d && d.getSurface) { d.getSurface().removeAll(true); d.renderFrame(); }
}

/* Scales and rotates the page image of the draw component, sizing it to the result. */
function resize(id, ratio) {
    var d = Ext.net.get(id), s = d && d.getSurface && d.getSurface().getItems()[0], w, h, rot, turned;
    if (!s) { return; }
    ratio = parseFloat(ratio) || 1;
    d.ratio = ratio;
    w = s.attr.width * ratio; h = s.attr.height * ratio; rot = d.rotation || 0; turned = rot === 90 || rot === 270;
    /* scaled and turned about the image's centre, then moved so that the result starts at 0,0 */
    s.setAttributes({ scalingX: ratio, scalingY: ratio, scalingCenterX: s.attr.width / 2, scalingCenterY: s.attr.height / 2,
        rotationRads: rot * Math.PI / 180, rotationCenterX: s.attr.width / 2, rotationCenterY: s.attr.height / 2,
        translationX: ((turned ? h : w) - s.attr.width) / 2, translationY: ((turned ? w : h) - s.attr.height) / 2 });
    d.setSize(turned ? h : w, turned ? w : h);
    d.renderFrame();
}
/* ===== end of documents ===== */
