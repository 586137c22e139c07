// Daltevo.ImagePicker: the image dialog. "insertimage" (ImageDesigner template) edits the picture's
// url and attributes; "imagebrowser" (ImageBrowser, the server's HTreeView of pictures) picks a
// picture on the server; "imageupload" (ImageFileUpload) uploads one: the form is posted with
// __EVENTTARGET <id>_fileupload and the file under <id>_file, the server answers
// {"messageFromServer": url}. OK writes the picture's properties as JSON ({src, alt, ...}) into
// <uniqueId>$properties, sets the target image and calls the Editor's insert function.
// Template ids: designer _url _browseserver _upload _preview _attributes _urlrow _alt _width _height
// _border _margin _padding _align _ok _cancel; browser _explorer _preview _previewcaption _ok _cancel;
// upload _file _message _ok _cancel.
Type.registerNamespace('Daltevo');

if (!Daltevo.ImagePicker) {
    Daltevo.ImagePicker = function (element) {
        Daltevo.ImagePicker.initializeBase(this, [element]);
        this._callbacks = [];
        this._targetControlActivationOn = 'click';
        this._imageBrowserEnabled = this._imageUploadEnabled = true;
        this._displayImageDesignerAttributes = this._displayImageDesignerUrlField = true;
        this._tpl = {};
    };

    Daltevo.ImagePicker.prototype = {
        initialize: function () {
            Daltevo.ImagePicker.callBaseMethod(this, 'initialize');
            var me = this, t = this._targetControlId ? $get(this._targetControlId) : null;
            this._field = $get(this.get_element().id + '_properties');
            if (t) {
                this._target = t;
                t.addEventListener(this._targetControlActivationOn || 'click', this._click = function (e) {
                    e.preventDefault();
                    me._raise('targetControlClick', { target: t });
                    var img = me._targetImageElementId ? $get(me._targetImageElementId) : null;
                    me.open(null, img);
                }, false);
            }
        },

        dispose: function () {
            if (this._target) this._target.removeEventListener(this._targetControlActivationOn || 'click', this._click, false);
            if (this._popup) this._popup.close();
            Daltevo.ImagePicker.callBaseMethod(this, 'dispose');
        },

        // Opens the image designer. onInsert(props) receives the chosen picture; img is an existing
        // picture whose attributes fill the designer.
        open: function (onInsert, img) {
            this._onInsert = onInsert || null;
            this._props = img ? {
                src: img.getAttribute('src') || '', alt: img.getAttribute('alt') || '',
                width: img.style.width || img.getAttribute('width') || '', height: img.style.height || img.getAttribute('height') || '',
                border: img.style.borderWidth || '', margin: img.style.margin || '', padding: img.style.padding || '',
                align: img.style.cssFloat || img.getAttribute('align') || ''
            } : { src: '' };
            this._designer();
        },

        // The thumbnail handler loads the picture by URL, so a path gets the page's authority.
        _absolute: function (url) {
            if (/^[a-z]+:/i.test(url)) return url;
            return url.charAt(0) === '/' && this._authority ? this._authority + url : Daltevo.Common.absolute(url);
        },

        _id: function (s) {
            return this.get_element().id + '_' + s;
        },

        _find: function (s) {
            return this._popup ? this._popup.find(this.get_element().id, s) : null;
        },

        // Shows the template of the callback command (fetched once), then ready().
        _dialog: function (command, ready, fresh) {
            var me = this;
            var show = function (html) {
                if (!me._popup || !me._popup.isOpen()) {
                    me._popup = new Daltevo.ModalPopup({
                        className: me._className, shaderColor: me._shaderColor, shaderOpacity: me._shaderOpacity,
                        onClose: function (byUser) { if (byUser) me._raise('cancelButton', {}); }
                    }).show(html);
                } else {
                    me._popup.setContent(html);
                }
                ready();
            };
            if (this._tpl[command] && !fresh) return show(this._tpl[command]);
            Daltevo.Common.callback(this, command, {}, function (html) {
                if (!fresh) me._tpl[command] = html;
                show(html);
            });
        },

        _designer: function () {
            var me = this, C = Daltevo.Common;
            this._dialog('insertimage', function () {
                var p = me._props, f = function (n) { return me._find(n); };
                ['url', 'alt', 'width', 'height', 'border', 'margin', 'padding', 'align'].forEach(function (n) {
                    var el = f(n);
                    if (el) el.value = (n === 'url' ? p.src : p[n]) || '';
                });
                C.show(f('attributes'), me._displayImageDesignerAttributes);
                C.show(f('urlrow'), me._displayImageDesignerUrlField);
                C.show(f('browseserver'), me._imageBrowserEnabled);
                C.show(f('upload'), me._imageUploadEnabled);
                var preview = function () {
                    var pv = f('preview'), u = f('url');
                    if (pv && u) {
                        C.show(pv, !!u.value);
                        if (u.value) pv.src = u.value;
                    }
                };
                preview();
                C.on(f('url'), 'change', preview);
                C.on(f('browseserver'), 'click', function () { me._read(); me._browser(); });
                C.on(f('upload'), 'click', function () { me._read(); me._uploader(); });
                C.on(f('ok'), 'click', function () { me._read(); me._ok(); });
                C.on(f('cancel'), 'click', function () { me._raise('cancelButton', {}); me._popup.close(false); });
            });
        },

        // Reads the designer's fields into _props.
        _read: function () {
            var me = this;
            ['url', 'alt', 'width', 'height', 'border', 'margin', 'padding', 'align'].forEach(function (n) {
                var el = me._find(n);
                if (el) me._props[n === 'url' ? 'src' : n] = el.value.trim();
            });
        },

        _browser: function () {
            var me = this, C = Daltevo.Common, chosen = null;
            this._dialog('imagebrowser', function () {
                var exp = me._find('explorer') || me._popup.get_body(), pv = me._find('preview'), cap = me._find('previewcaption');
                var leaves = [];
                var list = exp.querySelectorAll('span.nonlink');
                for (var i = 0; i < list.length; i++) {
                    var b = list[i].querySelector('b');
                    leaves.push({ url: b ? b.textContent : '', title: list[i].firstChild ? list[i].firstChild.textContent : '', value: b ? b.textContent : '' });
                }
                C.initTrees(exp, function (value, text) {
                    chosen = value;
                    if (cap) cap.innerHTML = C.encode(text);
                    if (pv) {
                        C.show(pv, true);
                        pv.onload = function () { me._raise('thumbnailLoaded', { url: value }); };
                        pv.onerror = function () { if (me._loadFailureUrl && pv.src.indexOf(me._loadFailureUrl) < 0) pv.src = me._loadFailureUrl; };
                        pv.src = me._httpHandlerUrl ? me._httpHandlerUrl + encodeURIComponent(me._absolute(value)) : value;
                    }
                });
                C.on(pv, 'click', function () {
                    me._raise('thumbnailclicked', { url: chosen });
                    var mf = me._mediaFrameId ? $find(me._mediaFrameId) : null, idx = 0;
                    leaves.forEach(function (l, i) { if (l.url === chosen) idx = i; });
                    if (mf && leaves.length) mf.showItems(leaves, idx);
                });
                C.on(me._find('ok'), 'click', function () {
                    if (chosen) me._props.src = chosen;
                    me._designer();
                });
                C.on(me._find('cancel'), 'click', function () { me._designer(); });
            }, true);
        },

        _uploader: function () {
            var me = this, C = Daltevo.Common;
            this._dialog('imageupload', function () {
                var file = me._find('file'), msg = me._find('message');
                C.on(me._find('ok'), 'click', function () {
                    if (!file || !file.value) return;
                    if (msg) msg.innerHTML = C.encode(me._imageUploadingMessage || '');
                    var id = me._id('file');
                    C.upload(me, 'fileupload', [{ id: id, input: file }], { id: id, clientSidePath: file.value }, me._imageUploadingMessage, function (r) {
                        var url = r.messageFromServer;
                        if (url) {
                            me._props.src = url;
                            me._designer();
                        } else if (msg) {
                            msg.innerHTML = '&#10007; ' + C.encode(file.value.replace(/^.*[\\\/]/, ''));
                        }
                    });
                });
                C.on(me._find('cancel'), 'click', function () { me._designer(); });
            });
        },

        // The chosen picture: properties field, target image, the Editor's insert function.
        _ok: function () {
            var p = this._props, t = this._targetImageElementId ? $get(this._targetImageElementId) : null;
            if (!p.src) return;
            var json = {};
            for (var k in p) if (p[k]) json[k] = p[k];
            if (this._field) this._field.value = JSON.stringify(json);
            if (t) {
                t.src = p.src;
                if (p.alt) t.alt = p.alt;
            }
            this._raise('okButton', { properties: json });
            var f = this._onInsert;
            this._onInsert = null;
            this._popup.close(false);
            if (f) f(json);
        }
    };

    Daltevo.ImagePicker.registerClass('Daltevo.ImagePicker', Sys.UI.Control);
    Daltevo.Common.define(Daltevo.ImagePicker,
        'className shaderColor shaderOpacity imageUploadingMessage callbacks targetControlId targetControlActivationOn ' +
        'imageBrowserEnabled imageUploadEnabled uniqueId updatePanelProgressId mediaFrameId displayImageDesignerAttributes ' +
        'displayImageDesignerUrlField targetImageElementId formElementId postbackAllFormData authority httpHandlerUrl ' +
        'loadFailureUrl thumbnailWidth',
        'targetControlClick thumbnailLoaded thumbnailclicked beginWebRequest endWebRequest okButton cancelButton');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
