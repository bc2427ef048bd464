/* Stands in for the client side of Ext.NET (not served by any registry): the Ext.net and App names the
   project's scripts call, on Ext JS 6.2 classic. Written from the DocPortalExt callers only. */
var App = window.App || {};
App.direct = App.direct || {};

Ext.ns('Ext.net');

Ext.apply(Ext.net, {
    rm: null,
    init: function (rmId) { Ext.net.rm = rmId; },
    ready: function () { },

    register: function (cmp, id) { if (id) { App[id] = cmp; } return cmp; },

    /* Creates a component that is not an item of another (window, viewport, panel into its placeholder). */
    create: function (cls, cfg, hostId, fit) {
        var cmp = Ext.ClassManager.get(cls) ? Ext.create(cls, cfg) : cfg.xtype ? Ext.widget(cfg) : null;
        if (!cmp) { Ext.log.warn('Ext.net: no client class ' + cls); return null; }
        if (hostId && cmp.isComponent) { Ext.net.hostIn(cmp, hostId, fit); }
        return Ext.net.register(cmp, cfg.id || cfg.storeId);
    },

    /* A component rendered in the content of a container follows its layout: fit fills the body. */
    hostIn: function (cmp, hostId, fit) {
        var host = App[hostId] || Ext.getCmp(hostId), f, g;
        if (!host) { return; }
        if (!cmp.ownerCt && !cmp.ownerCmp) { cmp.ownerCmp = host; } /* up('window') from the content reaches its host */
        f = function () {
            if (cmp.destroyed || !cmp.rendered || !host.rendered || !host.body) { return; }
            if (fit) { var s = host.body.getViewSize(); cmp.setSize(s.width, s.height); } else { cmp.updateLayout(); }
        };
        host.on({ resize: f, afterlayout: f, show: f, expand: f, buffer: 10 });
        cmp.on('destroy', function () { if (!host.destroyed) { host.un({ resize: f, afterlayout: f, show: f, expand: f }); } });
        host.on('destroy', function () { cmp.destroy(); }); /* the content goes with its host (a viewer window shown again makes it anew) */
        f();
        /* a host sized by its content takes the height of the component once it is there */
        if (!fit) { g = function () { if (!host.destroyed && host.rendered) { host.updateLayout(); } }; if (cmp.rendered) { Ext.defer(g, 20); } else { cmp.on('afterrender', g, null, { single: true, delay: 20 }); } }
    },

    /* The component of a server ID: App.<id>, else the one whose client id ends with _<id>. */
    get: function (id) {
        if (App[id]) { return App[id]; }
        for (var k in App) { if (App[k] && App[k].isComponent && Ext.String.endsWith(k, '_' + id)) { return App[k]; } }
        return Ext.getCmp(id);
    },

    destroy: function (id) {
        var c = App[id] || Ext.getCmp(id);
        if (c && c.destroy) { c.destroy(); }
        delete App[id];
    },

    replace: function (cmp, cfg) {
        if (!cmp) { return; }
        var owner = cmp.ownerCt, i = owner ? owner.items.indexOf(cmp) : -1;
        if (owner) { owner.remove(cmp, true); owner.insert(i, cfg); }
    },

    /* Puts HTML rendered by the server during a DirectEvent (content of components) into the page. */
    html: function (html, parentId) {
        var parent = (parentId && document.getElementById(parentId)) || document.forms[0] || document.body,
            div = document.createElement('div');
        div.innerHTML = html;
        while (div.firstChild) { parent.appendChild(div.firstChild); }
    },

    Mask: {
        show: function (cfg) { Ext.getBody().mask((cfg && cfg.msg) || ''); },
        hide: function () { Ext.getBody().unmask(); }
    },

    /* Values the page posts: the inputs of the form (ASP.NET hidden fields...) and the Ext fields wherever they are. */
    collect: function () {
        var form = document.forms[0], p = {}, i, el, fields, data;
        if (form) {
            for (i = 0; i < form.elements.length; i++) {
                el = form.elements[i];
                if (!el.name || el.disabled || el.getAttribute('data-ref') || /^(file|button|submit|reset|image)$/i.test(el.type)) { continue; }
                if (/^(checkbox|radio)$/i.test(el.type) && !el.checked) { continue; }
                p[el.name] = el.value;
            }
        }
        fields = Ext.ComponentQuery.query('[isFormField]');
        for (i = 0; i < fields.length; i++) {
            if (fields[i].isFileUpload && fields[i].isFileUpload()) { continue; }
            data = fields[i].getSubmitData ? fields[i].getSubmitData() : null;
            if (data) { Ext.apply(p, data); }
        }
        return p;
    },

    /* Posts the page back: the server raises the event of control (__EVENTTARGET) and answers with JSON. */
    request: function (o, callback) {
        var form = document.forms[0], p = Ext.net.collect(), mask = o.eventMask && o.eventMask.showMask;
        Ext.apply(p, o.params || {});
        p.__EVENTTARGET = o.control;
        p.__EVENTARGUMENT = o.arg;
        p.__extnet = '1';
        p.__extparams = Ext.encode(o.extraParams || {});
        if (mask) { Ext.net.Mask.show(o.eventMask); }
        Ext.Ajax.request({
            url: (form && form.getAttribute('action')) || window.location.href,
            method: 'POST',
            params: p,
            headers: { 'X-Ext-Net': 'delta=true' },
            callback: function (opts, ok, response) {
                var result = null, err = null;
                if (mask) { Ext.net.Mask.hide(); }
                if (ok) {
                    try { result = Ext.decode(response.responseText); } catch (e) {
                        /* a page instead of an answer: the request was sent elsewhere (sign-in): follow it */
                        if (/^\s*</.test(response.responseText || '')) { window.location.reload(); return; }
                        err = 'The server answered with no valid response.';
                    }
                } else {
                    err = response.statusText || ('HTTP ' + response.status);
                }
                if (result && result.success === false) { err = result.errorMessage || 'Error'; }
                if (!err) {
                    Ext.net.updateState(result);
                    if (result.script) { Ext.net.run(result.script); }
                }
                callback(!err, result, err, response);
            }
        });
    },

    updateState: function (r) {
        var form = document.forms[0];
        if (!form) { return; }
        Ext.each([['__VIEWSTATE', r.viewState], ['__EVENTVALIDATION', r.eventValidation], ['__VIEWSTATEGENERATOR', r.viewStateGenerator]], function (a) {
            if (a[1] === undefined) { return; }
            var el = form.elements[a[0]];
            if (!el) { el = document.createElement('input'); el.type = 'hidden'; el.name = el.id = a[0]; form.appendChild(el); }
            el.value = a[1];
        });
    },

    run: function (script) { (0, eval)(script); },

    error: function (e) { if (window.console) { console.error('Ext.net', e && e.stack ? e.stack : e); } },

    showError: function (err) { Ext.Msg.alert('Error', Ext.String.htmlEncode(err || 'Error')); },

    /* A DirectEvent: its extra parameters are evaluated where the listener runs. */
    directEvent: function (scope, o, args) {
        if (o.before && o.before.call(scope, scope, o.arg, null, o.extraParams, o) === false) { return; }
        Ext.net.request(o, function (ok, result, err, response) {
            if (ok) { if (o.success) { o.success.call(scope, response, result && result.result, scope, o.arg, null, o.extraParams, o); } }
            else if (o.failure) { o.failure.call(scope, response, err, scope, o.arg, null, o.extraParams, o); }
            else { Ext.net.showError(err); }
            if (o.complete) { o.complete.call(scope, ok, response, result, scope, o.arg, null, o.extraParams, o); }
        });
    },

    /* App.direct.<ns>.<name>(args..., {success, failure}) calls a [DirectMethod] of the page. */
    directMethodProxy: function (ns, name, target, method, n) {
        var o = Ext.ns(ns);
        o[name] = function () {
            var a = Array.prototype.slice.call(arguments, 0, n), cfg = arguments[n] || {};
            return Ext.net.directMethod(target, method, a, cfg);
        };
    },

    directMethod: function (target, method, args, cfg) {
        Ext.net.request({ control: Ext.net.rm, arg: 'dm|' + target + '|' + method, params: { __dmargs: Ext.encode(args) }, eventMask: cfg.eventMask },
            function (ok, result, err) {
                if (ok) { if (cfg.success) { cfg.success.call(cfg.scope || window, result.result); } }
                else if (cfg.failure) { cfg.failure.call(cfg.scope || window, err); }
                else { Ext.net.showError(err); }
            });
    },

    /* The message bus: subscribe to names (with * as wildcard), publish with data. */
    Bus: {
        subs: [],
        subscribe: function (name, fn, scope) {
            var re = new RegExp('^' + name.replace(/[.+?^${}()|[\]\\]/g, '\\$&').replace(/\*/g, '.*') + '$');
            Ext.net.Bus.subs.push({ re: re, fn: fn, scope: scope });
        },
        publish: function (name, data) {
            Ext.each(Ext.net.Bus.subs.slice(), function (s) { if (s.re.test(name)) { s.fn.call(s.scope || window, name, data); } });
        }
    }
});

/* Components: App.<id>, server-side DirectEvents as listeners, buttons beside fields. */
Ext.define('Ext.net.ComponentOverride', {
    override: 'Ext.Component',
    initComponent: function () {
        this.callParent(arguments);
        if (this.initialConfig && this.initialConfig.id) { App[this.id] = this; }
        if (this.directEvents) { this.on(this.directEvents); }
    },
    onDestroy: function () {
        if (App[this.id] === this) { delete App[this.id]; }
        this.callParent(arguments);
    }
});

Ext.define('Ext.net.TextOverride', {
    override: 'Ext.form.field.Text',
    afterRender: function () {
        var me = this;
        me.callParent(arguments);
        Ext.each((me.leftButtons || []).concat(me.rightButtons || []), function (cfg, i) {
            var left = i < (me.leftButtons || []).length,
                btn = Ext.widget(Ext.apply({ renderTo: me.bodyEl, style: 'position:absolute;top:0;' + (left ? 'left' : 'right') + ':0' }, cfg));
            me.bodyEl.setStyle('position', 'relative');
            me.inputWrap.setStyle(left ? 'margin-left' : 'margin-right', (btn.getWidth() + 2) + 'px');
            me.on('destroy', function () { btn.destroy(); });
        });
    }
});

Ext.define('Ext.net.StoreOverride', {
    override: 'Ext.data.AbstractStore',
    constructor: function (config) {
        this.callParent(arguments);
        var me = this;
        if (config && config.storeId) { App[config.storeId] = me; }
        if (me.netParams) {
            me.on('beforeload', function (s, op) { op.setParams(Ext.apply(op.getParams() || {}, me.netParams())); });
        }
        me.on('metachange', function (store, meta) {
            if (!meta || !meta.columns) { return; }
            Ext.each(Ext.ComponentQuery.query('tablepanel'), function (g) { if (g.getStore && g.getStore() === store) { g.reconfigure(null, meta.columns); } });
        });
    }
});

Ext.define('Ext.net.PluginOverride', {
    override: 'Ext.plugin.Abstract',
    constructor: function (config) {
        this.callParent(arguments);
        if (config && config.id) { App[config.id] = this; }
        if (this.directEvents && this.on) { this.on(this.directEvents); }
    }
});

/* The paging toolbar's hideRefresh: its refresh button, and the separator before it, left out. */
Ext.define('Ext.net.PagingOverride', {
    override: 'Ext.toolbar.Paging',
    getPagingItems: function () {
        var items = this.callParent(arguments);
        return this.hideRefresh ? items.slice(0, -2) : items;
    }
});

/* Loader modes of the server's ComponentLoader: a frame showing the URL, or a script run before the load event. */
Ext.define('Ext.net.LoaderOverride', {
    override: 'Ext.ComponentLoader',
    load: function (options) {
        var me = this, target = me.getTarget(), url = (options && options.url) || me.url, frame;
        if (me.renderer === 'frame') {
            if (!target.rendered) { target.on('afterrender', function () { me.load(options); }, me, { single: true }); return me; }
            target.update('<iframe src="' + Ext.String.htmlEncode(url) + '" frameborder="0" style="position:absolute;top:0;left:0;width:100%;height:100%;border:0"></iframe>');
            frame = target.getEl().down('iframe');
            if (me.loadMask) { target.setLoading(true); }
            frame.on('load', function () { if (me.loadMask) { target.setLoading(false); } me.fireEvent('load', me, null, options); });
            return me;
        }
        if (me.renderer === 'script') {
            me.renderer = function (loader, response) { Ext.net.run(response.responseText); return true; };
        }
        return me.callParent(arguments);
    }
});

/* Store reads answered by the page's ReadData handler. */
Ext.define('Ext.net.PageProxy', {
    extend: 'Ext.data.proxy.Server',
    alias: 'proxy.netpage',
    reader: { type: 'json', rootProperty: 'data', totalProperty: 'total', metaProperty: 'metaData' },
    doRequest: function (operation) {
        var me = this, request = me.buildRequest(operation);
        Ext.net.request({ control: me.control, arg: 'read', extraParams: request.getParams() }, function (ok, result, err) {
            if (!ok) { Ext.net.showError(err); }
            me.processResponse(ok, operation, request, { status: ok ? 200 : 500, responseText: ok ? Ext.encode(result.result) : '{}' });
        });
        return request;
    }
});
