// Daltevo.MediaFrame: shows the media items (mediaItems: [{title, url, value, preload}]) one at a
// time in the frame of the MediaFrame template (<id>_frame with _caption, _close, _body, _status,
// _first, _previous, _slideshow, _pause, _next, _last, _pager, _more). The frame opens from the
// target control (item 0) or from a thumbnail (thumbnails: [{clientId, value}], the item whose
// value or url matches). As a popup (the template rendered inside the control) it floats over a
// shader; in static display the template is fetched by the "mediaframe" callback and shown inline.
Type.registerNamespace('Daltevo');

if (!Daltevo.MediaFrame) {
    Daltevo.MediaFrame = function (element) {
        Daltevo.MediaFrame.initializeBase(this, [element]);
        this._mediaItems = [];
        this._thumbnails = [];
        this._callbacks = [];
        this._targetControlActivationOn = 'click';
        this._pageSize = 3;
        this._slideShowInterval = 5000;
        this._minFrameWidth = 300;
        this._minFrameHeight = 300;
        this._allowNavigation = this._allowPaging = this._allowSlideShow = true;
        this._displayHeader = this._displayLoadingStatus = this._enableEffects = true;
        this._index = -1;
        this._page = 0;
    };

    Daltevo.MediaFrame.prototype = {
        initialize: function () {
            Daltevo.MediaFrame.callBaseMethod(this, 'initialize');
            var me = this, C = Daltevo.Common, ev = this._targetControlActivationOn || 'click';
            this._hooks = [];
            var hook = function (el, fn) {
                if (!el) return;
                el.addEventListener(ev, fn, false);
                me._hooks.push([el, fn]);
            };
            var t = this._targetControlId ? $get(this._targetControlId) : null;
            hook(t, function (e) {
                e.preventDefault();
                me._raise('targetControlClick', { target: t });
                me.show(0);
            });
            (this._thumbnails || []).forEach(function (th) {
                var el = $get(th.clientId);
                hook(el, function (e) {
                    e.preventDefault();
                    me._raise('thumbnailItemClick', { thumbnail: th });
                    me.show(me.indexOf(th.value));
                });
            });
            (this._mediaItems || []).forEach(function (it) { if (it.preload || me._preloadAll) me._preload(it); });
            this._frame = $get(this.get_element().id + '_frame');
            this._popup = !!this._frame;
            if (this._frame) this._wire();
            C.on(document, 'keydown', this._keys = function (e) {
                if (!me._visible) return;
                if (e.keyCode === 27 && me._popup) me.hide();
                if (e.keyCode === 37) me.previous();
                if (e.keyCode === 39) me.next();
            });
        },

        dispose: function () {
            (this._hooks || []).forEach(function (h) { h[0].removeEventListener(this._targetControlActivationOn || 'click', h[1], false); }, this);
            document.removeEventListener('keydown', this._keys, false);
            this.pause();
            this._removeShade();
            Daltevo.MediaFrame.callBaseMethod(this, 'dispose');
        },

        // Index of the item whose value (or url) is v; 0 when none matches.
        indexOf: function (v) {
            var items = this._mediaItems || [];
            for (var i = 0; i < items.length; i++) if (items[i].value === v || items[i].url === v) return i;
            return 0;
        },

        // Replaces the items (used by the ImagePicker) and shows item index.
        showItems: function (items, index) {
            this._mediaItems = items || [];
            this._page = 0;
            this.show(index || 0);
        },

        show: function (index) {
            var me = this;
            if (!this._frame) {
                return Daltevo.Common.callback(this, 'mediaframe', {}, function (html) {
                    var d = document.createElement('div');
                    d.innerHTML = html;
                    me.get_element().appendChild(d);
                    me._frame = $get(me.get_element().id + '_frame');
                    if (me._frame) {
                        me._wire();
                        me.show(index);
                    }
                });
            }
            if (!this._mediaItems.length) return;
            this._open();
            this._showItem(index || 0);
            if (this._autoStartSlideShow && this._allowSlideShow) this.play();
        },

        hide: function () {
            this.pause();
            if (this._frame) this._frame.style.display = 'none';
            this._removeShade();
            this._visible = false;
        },

        first: function () { this._showItem(0); },
        last: function () { this._showItem(this._mediaItems.length - 1); },
        previous: function () { this._showItem(this._index > 0 ? this._index - 1 : this._mediaItems.length - 1); },
        next: function () { this._showItem(this._index < this._mediaItems.length - 1 ? this._index + 1 : 0); },

        play: function () {
            var me = this;
            this.pause();
            this._timer = window.setInterval(function () { me.next(); }, this._slideShowInterval || 5000);
            this._buttons();
        },

        pause: function () {
            if (this._timer) window.clearInterval(this._timer);
            this._timer = null;
            this._buttons();
        },

        _part: function (n) {
            return $get(this.get_element().id + '_' + n);
        },

        _wire: function () {
            var me = this, C = Daltevo.Common;
            var click = function (n, ev, fn) {
                C.on(me._part(n), 'click', function (e) {
                    e.preventDefault();
                    if (ev) me._raise(ev, { index: me._index });
                    fn.call(me, e);
                });
            };
            click('close', null, this.hide);
            click('first', 'firstButton', this.first);
            click('previous', 'previousButton', this.previous);
            click('next', 'nextButton', this.next);
            click('last', 'lastButton', this.last);
            click('slideshow', 'slideShowButton', this.play);
            click('pause', 'pauseButton', this.pause);
            click('more', null, function () {
                this._page = (this._page + 1) * this._pageSize < this._mediaItems.length ? this._page + 1 : 0;
                this._pager();
            });
            C.on(this._part('pager'), 'click', function (e) {
                var i = e.target.getAttribute('data-index');
                if (i == null) return;
                e.preventDefault();
                me._raise('pagerButton', { index: +i });
                me._showItem(+i);
            });
            var body = this._part('body');
            C.on(body, 'click', function (e) { if (!me._dragged) me._raise('mediaElementClicked', { index: me._index, element: e.target }); });
            C.show(this._part('header'), this._displayHeader);
            C.show(this._part('navigator'), this._allowNavigation);
            var nav = this._part('navigator');
            if (nav && this._floatingNavigatorHeight) nav.style.minHeight = this._floatingNavigatorHeight;
            if (body) {
                body.style.minWidth = (this._minFrameWidth || 0) + 'px';
                body.style.minHeight = (this._minFrameHeight || 0) + 'px';
                body.style.overflow = 'hidden';
                body.style.position = 'relative';
                this._drag(body);
            }
        },

        _open: function () {
            var f = this._frame, C = Daltevo.Common;
            f.style.display = '';
            this._visible = true;
            if (!this._popup) return;
            if (f.parentNode !== document.body) document.body.appendChild(f);
            if (!this._shade) {
                this._shade = C.el('div', C.cls(this._className, 'shader'), document.body);
                this._shade.style.cssText = 'position:fixed;left:0;top:0;width:100%;height:100%;z-index:10000;background:' +
                    (this._shaderColor || '#000') + ';opacity:' + ((this._shaderOpacity == null ? 90 : this._shaderOpacity) / 100);
                C.on(this._shade, 'click', Function.createDelegate(this, this.hide));
            }
            f.style.position = 'fixed';
            f.style.left = '50%';
            f.style.top = '50%';
            f.style.transform = 'translate(-50%,-50%)';
            f.style.zIndex = 10001;
            f.style.maxWidth = '95%';
            f.style.maxHeight = '95%';
            if (!f.style.background) f.style.background = '#fff';
        },

        _removeShade: function () {
            if (this._shade && this._shade.parentNode) this._shade.parentNode.removeChild(this._shade);
            this._shade = null;
        },

        _isImage: function () {
            var m = this._mediaDisplayMode;
            return m == null || m === 0 || m === 'Images';
        },

        _preload: function (it) {
            if (!this._isImage() || it._loaded) return;
            var me = this, img = new Image();
            img.onload = function () { it._loaded = true; me._raise('mediaPreload', { item: it }); };
            img.onerror = function () { me._raise('mediaPreloadOnError', { item: it }); };
            img.src = it.url;
        },

        _status: function (visible, text) {
            var s = this._part('status');
            if (!s || !this._displayLoadingStatus) return;
            if (text != null) s.innerHTML = Daltevo.Common.encode(text);
            s.style.display = visible ? '' : 'none';
            this._raise(visible ? 'onShowLoadingStatus' : 'onHideLoadingStatus', {});
        },

        _showItem: function (index) {
            var me = this, items = this._mediaItems, it, body = this._part('body'), cap = this._part('caption'), el;
            if (!items.length || !body) return;
            index = Math.max(0, Math.min(items.length - 1, index));
            it = items[index];
            this._index = index;
            this._page = Math.floor(index / (this._pageSize || 1));
            if (cap) cap.innerHTML = Daltevo.Common.encode(it.title || '');
            body.innerHTML = '';
            this._status(true, this._loadingMessage || null);
            if (this._isImage()) {
                el = document.createElement('img');
                el.alt = it.title || '';
                el.onload = function () {
                    if (!me._loadFailureMediaUrl || el.src.indexOf(me._loadFailureMediaUrl) < 0) me._status(false);
                    me._fit(el, body);
                    me._raise('mediaElementLoaded', { index: index, element: el });
                    if (me._enableEffects && window.SpryEffectsWrapper && SpryEffectsWrapper.Engine)
                        SpryEffectsWrapper.Engine.run(el, { effect: 'Fade', from: 0, to: 100, duration: 400 });
                };
                el.onerror = function () {
                    me._status(true, me._loadFailureMessage);
                    me._raise('mediaElementOnLoadError', { index: index, element: el });
                    if (me._loadFailureMediaUrl && el.src.indexOf(me._loadFailureMediaUrl) < 0) el.src = me._loadFailureMediaUrl;
                };
                el.src = it.url;
            } else {
                el = document.createElement('iframe');
                el.frameBorder = '0';
                el.style.width = (this._minFrameWidth || 300) + 'px';
                el.style.height = (this._minFrameHeight || 300) + 'px';
                el.onload = function () { me._status(false); me._raise('mediaElementLoaded', { index: index, element: el }); };
                el.src = it.url;
            }
            el.className = Daltevo.Common.cls(this._className, 'mediaelement');
            body.appendChild(el);
            this._pager();
            this._buttons();
            this._raise('onMediaItemDisplay', { index: index, item: it });
        },

        // A picture larger than the window is shown at its size and can be dragged (largeMediaItem
        // AllowDrag), or else is scaled down to fit.
        _fit: function (img, body) {
            var maxW = window.innerWidth * 0.9, maxH = window.innerHeight * 0.8, w = img.naturalWidth, h = img.naturalHeight;
            var drag = this._largeMediaItem == null || this._largeMediaItem === 0 || this._largeMediaItem === 'AllowDrag';
            body.style.width = Math.max(this._minFrameWidth || 0, Math.min(w, maxW)) + 'px';
            body.style.height = Math.max(this._minFrameHeight || 0, Math.min(h, maxH)) + 'px';
            img.style.position = 'absolute';
            if ((w > maxW || h > maxH) && !drag) {
                var k = Math.min(maxW / w, maxH / h);
                img.style.width = w * k + 'px';
                img.style.height = h * k + 'px';
                w *= k;
                h *= k;
            }
            img.style.left = (body.clientWidth - w) / 2 + 'px';
            img.style.top = (body.clientHeight - h) / 2 + 'px';
            this._draggable = drag && (w > body.clientWidth || h > body.clientHeight);
            body.style.cursor = this._draggable && this._grabCursor ? 'url(' + this._grabCursor + '), move' : (this._draggable ? 'move' : '');
        },

        _drag: function (body) {
            var me = this, start = null, C = Daltevo.Common;
            C.on(body, 'mousedown', function (e) {
                var img = body.firstChild;
                me._dragged = false;
                if (!me._draggable || !img) return;
                e.preventDefault();
                start = { x: e.clientX, y: e.clientY, l: parseFloat(img.style.left) || 0, t: parseFloat(img.style.top) || 0, img: img };
                if (me._grabbingCursor) body.style.cursor = 'url(' + me._grabbingCursor + '), move';
            });
            C.on(document, 'mousemove', function (e) {
                if (!start) return;
                var k = me._dragSpeed > 0 ? me._dragSpeed : 1;
                me._dragged = true;
                start.img.style.left = start.l + (e.clientX - start.x) * k + 'px';
                start.img.style.top = start.t + (e.clientY - start.y) * k + 'px';
            });
            C.on(document, 'mouseup', function () {
                if (start && me._grabCursor) body.style.cursor = 'url(' + me._grabCursor + '), move';
                start = null;
            });
        },

        _pager: function () {
            var p = this._part('pager'), n = this._mediaItems.length, size = this._pageSize || n, html = '', C = Daltevo.Common;
            if (!p) return;
            C.show(p, this._allowPaging);
            for (var i = this._page * size; i < Math.min(n, (this._page + 1) * size); i++)
                html += '<a href="javascript:void(0);" data-index="' + i + '" class="' + C.cls(this._className, i === this._index ? 'selectedpagerbutton' : 'pagerbutton') + '">' + (i + 1) + '</a> ';
            p.innerHTML = html;
            var more = this._part('more');
            if (more) {
                more.title = this._moreButtonTitle || '';
                C.show(more, this._allowPaging && n > size);
            }
        },

        _buttons: function () {
            var C = Daltevo.Common, n = this._mediaItems.length;
            C.show(this._part('slideshow'), this._allowSlideShow && !this._timer && n > 1);
            C.show(this._part('pause'), this._allowSlideShow && !!this._timer);
        }
    };

    Daltevo.MediaFrame.registerClass('Daltevo.MediaFrame', Sys.UI.Control);
    Daltevo.Common.define(Daltevo.MediaFrame,
        'className shaderColor shaderOpacity callbacks targetControlId targetControlActivationOn uniqueId ' +
        'updatePanelProgressId enableEffects formElementId floatingNavigatorHeight postbackAllFormData display ' +
        'preloadAll mediaItems thumbnails mediaDisplayMode allowNavigation allowPaging allowSlideShow pageSize ' +
        'moreButtonTitle slideShowInterval autoStartSlideShow loadFailureMessage loadingMessage loadFailureMediaUrl ' +
        'minFrameWidth minFrameHeight largeMediaItem dragSpeed displayHeader displayLoadingStatus grabCursor ' +
        'grabbingCursor slideEffectHorizontal',
        'targetControlClick thumbnailItemClick beginWebRequest endWebRequest firstButton lastButton previousButton ' +
        'nextButton slideShowButton pauseButton onMediaItemDisplay pagerButton mediaElementClicked mediaElementLoaded ' +
        'mediaElementOnLoadError mediaPreload mediaPreloadOnError onShowLoadingStatus onHideLoadingStatus onRepositionLoadingStatus');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
