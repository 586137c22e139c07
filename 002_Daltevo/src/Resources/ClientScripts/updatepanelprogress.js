// Daltevo.UpdatePanelProgress: the progress box (<id>_messagecontainer, <id>_progressimage, and the
// links <id>_cancel, <id>_abort, <id>_retry) shown over a shader while a request runs.
// With attachToUpdatePanelEventHandlers it follows the page's UpdatePanel requests; the other
// controls drive it through showProgress / showRetry / hideProgress.
Type.registerNamespace('Daltevo');

if (!Daltevo.UpdatePanelProgress) {
    Daltevo.UpdatePanelProgress = function (element) {
        Daltevo.UpdatePanelProgress.initializeBase(this, [element]);
        this._backgroundColor = '#000';
        this._transparency = '20';
        this._displayAfter = 0;
        this._dynamicLayout = true;
        this._detectAjax = true;
        this._loadingMessage = '';
        this._retryRequestMessage = '';
    };

    Daltevo.UpdatePanelProgress.prototype = {
        initialize: function () {
            Daltevo.UpdatePanelProgress.callBaseMethod(this, 'initialize');
            var me = this, id = this.get_element().id, C = Daltevo.Common;
            this._parts = {};
            ['messagecontainer', 'progressimage', 'cancel', 'abort', 'retry'].forEach(function (n) {
                me._parts[n] = $get(id + '_' + n);
            });
            C.on(this._parts.abort, 'click', function (e) {
                e.preventDefault();
                var a = me._onAbort;
                me.hideProgress();
                if (a) a();
            });
            C.on(this._parts.retry, 'click', function (e) {
                e.preventDefault();
                var r = me._onRetry;
                me.hideProgress();
                if (r) r();
            });
            C.on(this._parts.cancel, 'click', function (e) {
                e.preventDefault();
                me.hideProgress();
            });
            if (this._attachToUpdatePanelEventHandlers && Sys.WebForms && Sys.WebForms.PageRequestManager) {
                var prm = Sys.WebForms.PageRequestManager.getInstance();
                this._begin = Function.createDelegate(this, this._onBeginRequest);
                this._end = Function.createDelegate(this, this._onEndRequest);
                prm.add_beginRequest(this._begin);
                prm.add_endRequest(this._end);
            }
        },

        dispose: function () {
            if (this._begin) {
                var prm = Sys.WebForms.PageRequestManager.getInstance();
                prm.remove_beginRequest(this._begin);
                prm.remove_endRequest(this._end);
                this._begin = this._end = null;
            }
            this._removeShade();
            Daltevo.UpdatePanelProgress.callBaseMethod(this, 'dispose');
        },

        // Shows the box with the message and the abort link (onAbort runs when it is clicked).
        showProgress: function (message, onAbort) {
            var p = this._parts;
            this._onAbort = onAbort || null;
            this._onRetry = null;
            this._setMessage(message || this._loadingMessage);
            Daltevo.Common.show(p.progressimage, true);
            Daltevo.Common.show(p.abort, true);
            Daltevo.Common.show(p.retry, false);
            Daltevo.Common.show(p.cancel, false);
            this._open();
        },

        // Shows the retry message with the retry and cancel links (onRetry runs on retry).
        showRetry: function (message, onRetry) {
            var p = this._parts;
            this._onRetry = onRetry || null;
            this._onAbort = null;
            this._setMessage(message || this._retryRequestMessage);
            Daltevo.Common.show(p.progressimage, false);
            Daltevo.Common.show(p.abort, false);
            Daltevo.Common.show(p.retry, true);
            Daltevo.Common.show(p.cancel, true);
            this._open();
        },

        hideProgress: function () {
            window.clearTimeout(this._timer);
            var el = this.get_element();
            if (this._dynamicLayout) el.style.display = 'none';
            else el.style.visibility = 'hidden';
            this._removeShade();
            this._onAbort = this._onRetry = null;
        },

        _setMessage: function (m) {
            if (this._parts.messagecontainer) this._parts.messagecontainer.innerHTML = Daltevo.Common.encode(m || '');
        },

        _open: function () {
            var el = this.get_element(), z = parseInt(el.style.zIndex, 10) || 100000;
            if (!this._shade) {
                this._shade = document.createElement('div');
                this._shade.style.cssText = 'position:fixed;left:0;top:0;width:100%;height:100%;background:' +
                    this._backgroundColor + ';opacity:' + ((parseInt(this._transparency, 10) || 0) / 100) + ';z-index:' + (z - 1);
                document.body.appendChild(this._shade);
            }
            el.style.position = 'fixed';
            el.style.left = '50%';
            el.style.top = '40%';
            el.style.transform = 'translate(-50%,-50%)';
            el.style.zIndex = z;
            el.style.visibility = '';
            el.style.display = 'block';
            if (!el.getClientRects().length && el.parentNode !== document.body) document.body.appendChild(el);
        },

        _removeShade: function () {
            if (this._shade && this._shade.parentNode) this._shade.parentNode.removeChild(this._shade);
            this._shade = null;
        },

        _onBeginRequest: function (sender, args) {
            var me = this, prm = sender;
            this._postBackElement = args.get_postBackElement();
            this._raise('beginWebRequest', args);
            window.clearTimeout(this._timer);
            this._timer = window.setTimeout(function () {
                me.showProgress(me._loadingMessage, function () {
                    // The framework's debug script gives the aborted request Function.emptyMethod,
                    // which throws on the event argument that browsers now pass: a plain no-op here.
                    var empty = Function.emptyMethod;
                    Function.emptyMethod = function () { };
                    try { prm.abortPostBack(); } finally { Function.emptyMethod = empty; }
                });
            }, this._displayAfter || 0);
        },

        _onEndRequest: function (sender, args) {
            var me = this, el = this._postBackElement;
            window.clearTimeout(this._timer);
            this._raise('endWebRequest', args);
            if (args.get_error() && !args.get_response().get_aborted()) {
                args.set_errorHandled(true);
                this._raise('postRequestError', args);
                if (this._suppressProgressOnCallbackError) return this.hideProgress();
                this.showRetry(this._retryRequestMessage, function () {
                    if (el && (el.type === 'submit' || el.type === 'image')) el.click();
                    else if (el && typeof (__doPostBack) === 'function') __doPostBack(el.name || el.id, '');
                });
            } else {
                this.hideProgress();
                this._raise('postRequestSucceeded', args);
            }
        }
    };

    Daltevo.UpdatePanelProgress.registerClass('Daltevo.UpdatePanelProgress', Sys.UI.Control);
    Daltevo.Common.define(Daltevo.UpdatePanelProgress,
        'backgroundColor transparency attachToUpdatePanelEventHandlers retryRequestMessage loadingMessage ' +
        'displayAfter dynamicLayout suppressProgressOnCallbackError detectAjax',
        'beginWebRequest endWebRequest postRequestError postRequestSucceeded');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
