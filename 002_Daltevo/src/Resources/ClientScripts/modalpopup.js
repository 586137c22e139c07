// Modal dialog used by the Editor, ImagePicker and ColorPicker: a shader over the page and a popup
// (<className>-popup, -popupheader, -popupheadercaption, -popupbody) holding a dialog template.
// The template's element with a data-caption attribute gives the header caption.
Type.registerNamespace('Daltevo');

if (!Daltevo.ModalPopup) {
    // o: { className, shaderColor, shaderOpacity, html, onClose }
    Daltevo.ModalPopup = function (o) {
        this._o = o || {};
    };

    Daltevo.ModalPopup.prototype = {
        show: function (html) {
            var o = this._o, C = Daltevo.Common, me = this, op = o.shaderOpacity == null ? 20 : o.shaderOpacity;
            if (this._popup) return this.setContent(html);
            this._shade = C.el('div', C.cls(o.className, 'shader'), document.body);
            this._shade.style.cssText = 'position:fixed;left:0;top:0;width:100%;height:100%;z-index:10000;background:' +
                (o.shaderColor || '#000') + ';opacity:' + (op / 100);
            var p = this._popup = C.el('div', C.cls(o.className, 'popup'), document.body);
            p.style.cssText = 'position:fixed;left:50%;top:50%;z-index:10001;transform:translate(-50%,-50%);' +
                'max-height:95%;max-width:95%;overflow:auto;background:#fff;border:1px solid #888;';
            var h = C.el('div', C.cls(o.className, 'popupheader'), p);
            this._caption = C.el('span', C.cls(o.className, 'popupheadercaption'), h);
            var x = C.el('a', 'tristateclosebutton16x48 ' + C.cls(o.className, 'popupclosebutton'), h, '&nbsp;');
            x.href = 'javascript:void(0);';
            x.style.cssText = 'float:right;text-decoration:none;';
            C.on(x, 'click', function () { me.close(true); });
            this._body = C.el('div', C.cls(o.className, 'popupbody'), p);
            this._keys = C.on(document, 'keydown', function (e) { if (e.keyCode === 27) me.close(true); });
            return this.setContent(html == null ? o.html : html);
        },

        setContent: function (html) {
            this._body.innerHTML = html || '';
            var c = this._body.querySelector('[data-caption]');
            this._caption.innerHTML = c ? Daltevo.Common.encode(c.getAttribute('data-caption')) : '';
            return this;
        },

        get_body: function () {
            return this._body;
        },

        // The element of the template whose id is "<id>_<suffix>" (id is the control's ClientID).
        find: function (id, suffix) {
            return this._body ? this._body.querySelector('[id="' + id + '_' + suffix + '"]') : null;
        },

        close: function (byUser) {
            if (!this._popup) return;
            document.removeEventListener('keydown', this._keys, false);
            this._popup.parentNode.removeChild(this._popup);
            this._shade.parentNode.removeChild(this._shade);
            this._popup = this._shade = this._body = null;
            if (this._o.onClose) this._o.onClose(byUser === true);
        },

        isOpen: function () {
            return !!this._popup;
        }
    };
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
