/* ValroVex.Web: script comune delle pagine WPage.
   ASPFunction: chiamata asincrona di un metodo del server (RemoteService, /InvokeMethod/<nome>), usata dal keep-alive della pagina. */
function ASPFunction(options) {
    this.Url = (options && options.Url) || '';
    this.Data = (options && options.Data) || null;
    this.Success = (options && options.Success) || null;
    this.Failure = (options && options.Failure) || null;
}

ASPFunction.prototype.Call = function () {
    var me = this, xhr = new XMLHttpRequest();
    xhr.open('POST', me.Url, true);
    xhr.setRequestHeader('Content-Type', 'application/octet-stream');
    xhr.onreadystatechange = function () {
        if (xhr.readyState !== 4) { return; }
        if (xhr.status >= 200 && xhr.status < 300) { if (me.Success) { me.Success(xhr.response, xhr); } }
        else if (me.Failure) { me.Failure(xhr.status, xhr); }
    };
    xhr.send(me.Data);
    return me;
};
