// Daltevo.Editor: the WYSIWYG editor.
// The server renders the root <ul id> with one <li id="<id>_<n>"> per toolbar set (or a <ul
// id="<id>_toolbar"> for a floating/external toolbar), <li id="<id>_designarea"> holding the
// textarea <id>_editortext (posted as <uniqueId>$editortext, read into Editor.Text), the hidden
// fields _ignorewords, _displayspellingcompletemessage, _properties and the divs
// _noneditablehtml (highlighted HTML view) and _warningslog, and <li id="<id>_tabs"> with the tab
// container. This script adds the design view (an editable iframe), the preview, the toolbar
// buttons and tabs, and writes the edited HTML back into the textarea before every post.
// Dialogs come from the callbacks of the "callbacks" property (commandName -> commandArgument).
// Classes (prefix = className + "-"): toolbarbutton (plus the bare command name), activebutton, toolbarhoverbutton,
// toolbarbuttonseparator, toolbarsetleftedge, toolbarsetoptions, tabbutton (plus the command), tabhoverbutton,
// tabbuttonseparator, tableftedge, designframe, preview, dropdownstyle, dropdown<kind>,
// dropdownheaderstyle, dropdownspellsuggestion(-menu), misspelledword (set by the server).
Type.registerNamespace('Daltevo');

if (!Daltevo.Editor) {
    Daltevo.Editor = function (element) {
        Daltevo.Editor.initializeBase(this, [element]);
        this._toolBarCollection = [];
        this._tabCollection = [];
        this._callbacks = [];
        this._mode = 0;
        this._direction = 0;
        this._formatBlockLabel = { p: 'Paragraph', h: 'Heading', pre: 'Preformatted' };
        this._view = 'designview';
        this._cache = {};
        this._notifyErrors = true;
    };

    Daltevo.Editor.prototype = {
        initialize: function () {
            Daltevo.Editor.callBaseMethod(this, 'initialize');
            var me = this, el = this.get_element(), C = Daltevo.Common;
            this._textarea = this._part('editortext');
            this._area = this._part('designarea');
            this._hilite = this._part('noneditablehtml');
            this._log = this._part('warningslog');
            this._ignore = this._part('ignorewords');
            this._spellMessage = this._part('displayspellingcompletemessage');
            if (this._spellMessage && !this._spellMessage.value) this._spellMessage.value = '1';
            el.style.listStyle = 'none';
            if (this._area) {
                this._area.style.width = '100%';
                this._area.style.clear = 'both';
            }
            var tabs = this._part('tabs');
            if (tabs) tabs.style.clear = 'both';
            var h = this._height && !/^(0|0px)?$/.test(this._height) ? this._height : '300px';
            this._frame = C.el('iframe', this._c('designframe'));
            this._frame.style.cssText = 'width:100%;height:' + h + ';border:1px solid #ccc;box-sizing:border-box;display:block';
            this._frame.frameBorder = '0';
            this._preview = C.el('div', this._c('preview'));
            this._preview.style.cssText = 'display:none;width:100%;height:' + h + ';overflow:auto;border:1px solid #ccc;box-sizing:border-box';
            if (this._textarea) {
                this._textarea.style.width = '100%';
                this._textarea.style.height = h;
                this._textarea.style.boxSizing = 'border-box';
                this._area.insertBefore(this._frame, this._textarea);
            } else if (this._area) {
                this._area.appendChild(this._frame);
            }
            if (this._area) this._area.appendChild(this._preview);
            [this._hilite, this._log].forEach(function (d) { if (d) d.style.height = h; });
            this._writeDocument(this._textarea ? this._textarea.value : '');
            this._buildToolBars();
            this._buildTabs();
            el.style.visibility = '';
        },

        dispose: function () {
            this._closeDropDown();
            if (this._popup) this._popup.close();
            Daltevo.Editor.callBaseMethod(this, 'dispose');
        },

        // ---- helpers ----
        _part: function (n) {
            return $get(this.get_element().id + '_' + n);
        },

        _c: function (suffix) {
            return Daltevo.Common.cls(this._className, suffix);
        },

        _doc: function () {
            return this._frame.contentDocument;
        },

        _writeDocument: function (html) {
            var me = this, doc = this._doc(), head = '', C = Daltevo.Common;
            [this._externalStyleSheets, this._externalStyleSheetReferences].forEach(function (list) {
                (list || '').split(',').forEach(function (u) {
                    u = u.trim();
                    if (u) head += '<link rel="stylesheet" type="text/css" href="' + C.encode(u) + '" />';
                });
            });
            // The spell checker's marks are styled in the editing area as the page's sheets (the skin's) style them.
            var mark = '.' + this._c('misspelledword').split(' ').pop(), css = '';
            Array.prototype.forEach.call(document.styleSheets, function (sheet) {
                try {
                    Array.prototype.forEach.call(sheet.cssRules, function (r) {
                        if (r.selectorText && r.selectorText.indexOf(mark) !== -1) css += r.cssText;
                    });
                } catch (e) { }
            });
            if (css) head += '<style type="text/css">' + css + '</style>';
            var cls = (this._cssClassIdentifiers || '').split(',').join(' ').trim();
            doc.open();
            doc.write('<!DOCTYPE html><html><head><meta charset="utf-8" />' + head + '</head><body class="' + C.encode(cls) +
                '"' + (this._direction === 1 || this._direction === 'RTL' ? ' dir="rtl"' : '') + '></body></html>');
            doc.close();
            doc.body.innerHTML = html || '';
            doc.designMode = 'on';
            try { doc.execCommand('styleWithCSS', false, false); } catch (e) { }
            var upd = function () { me._updateButtons(); me._checkLength(); };
            C.on(doc, 'keyup', upd);
            C.on(doc, 'mouseup', upd);
            C.on(doc, 'click', function (e) {
                var t = e.target;
                if (t && t.tagName === 'B' && /-misspelledword\b/.test(t.className)) me._suggest(t);
            });
            C.on(doc, 'focus', function () { me._showFloatingToolBar(true); });
            C.on(doc, 'mousedown', function () { me._closeDropDown(); me._showFloatingToolBar(true); });
            C.on(doc.defaultView, 'blur', function () { me._saveRange(); });
        },

        // The current HTML of the editor, whatever view is shown.
        get_html: function () {
            if (this._view === 'htmlview' && this._textarea) return this._textarea.value;
            return this._doc().body.innerHTML;
        },

        set_html: function (html) {
            this._doc().body.innerHTML = html || '';
            if (this._textarea) this._textarea.value = html || '';
        },

        // Called on submit (registered by the server): the HTML goes into <uniqueId>$editortext.
        _prepareForPostback: function () {
            if (!this._textarea) return;
            this._textarea.value = this._cleanHtml();
        },

        _cleanHtml: function () {
            var d = this._doc().createElement('div'), C = Daltevo.Common;
            d.innerHTML = this.get_html();
            this._unmark(d, null);
            if (this._autoResolveToAbsolutePath) {
                Array.prototype.forEach.call(d.querySelectorAll('img[src]'), function (i) { i.setAttribute('src', C.absolute(i.getAttribute('src'))); });
                Array.prototype.forEach.call(d.querySelectorAll('a[href]'), function (a) {
                    var h = a.getAttribute('href');
                    if (!/^(mailto:|javascript:|#)/i.test(h)) a.setAttribute('href', C.absolute(h));
                });
            }
            return d.innerHTML;
        },

        // Unwraps the spell checker's marks (all, or those of one word).
        _unmark: function (root, word) {
            var list = root.querySelectorAll('b'), cn = this._c('misspelledword').split(' ').pop();
            for (var i = 0; i < list.length; i++) {
                var b = list[i];
                if ((' ' + b.className + ' ').indexOf(' ' + cn + ' ') < 0) continue;
                if (word != null && b.textContent !== word) continue;
                b.parentNode.replaceChild(b.ownerDocument.createTextNode(b.textContent), b);
            }
        },

        _saveRange: function () {
            var s = this._doc().getSelection();
            if (s && s.rangeCount) this._range = s.getRangeAt(0).cloneRange();
        },

        _restoreRange: function () {
            var w = this._frame.contentWindow, s = this._doc().getSelection();
            w.focus();
            if (this._range && s) {
                s.removeAllRanges();
                s.addRange(this._range);
            }
        },

        _exec: function (cmd, value) {
            this._restoreRange();
            var r = false;
            try { r = this._doc().execCommand(cmd, false, value == null ? null : value); } catch (e) { }
            this._saveRange();
            this._updateButtons();
            return r;
        },

        // Inline HTML goes in at the selection; block HTML (tables, divs, ...) after the block
        // holding the selection, so the browser does not split it.
        insertHtml: function (html) {
            if (this._view !== 'designview') this._switchView('designview');
            if (!/<(div|table|pre|h[1-6]|p|ul|ol|blockquote)\b/i.test(html)) return this._exec('insertHTML', html);
            this._restoreRange();
            var doc = this._doc(), body = doc.body, r = this._range, n = r ? r.endContainer : null, t = doc.createElement('template');
            t.innerHTML = html;
            while (n && n.parentNode && n.parentNode !== body) n = n.parentNode;
            if (n && n.parentNode === body && n.nextSibling) body.insertBefore(t.content, n.nextSibling);
            else body.appendChild(t.content);
            this._checkLength();
        },

        // The element holding the selection (or the saved one), tag optional (e.g. "TD").
        _current: function (tag) {
            var s = this._doc().getSelection(), n = s && s.rangeCount ? s.getRangeAt(0).commonAncestorContainer : (this._range ? this._range.commonAncestorContainer : null);
            var body = this._doc().body;
            while (n && n !== body) {
                if (n.nodeType === 1 && (!tag || tag.split(',').indexOf(n.tagName) >= 0)) return n;
                n = n.parentNode;
            }
            return null;
        },

        _checkLength: function () {
            if (!(this._maxLength > 0)) return;
            var n = (this._doc().body.textContent || '').length;
            if (n > this._maxLength && !this._overLength) this._raise('maxLengthReached', { length: n, maxLength: this._maxLength });
            this._overLength = n > this._maxLength;
        },

        // ---- toolbars ----
        _buildToolBars: function () {
            var me = this, C = Daltevo.Common, sets = this._toolBarCollection || [], icons = this._mode === 0 || this._mode === 'Icons';
            this._buttons = [];
            this._toolbarItems = [];
            sets.forEach(function (set, i) {
                var li = me._part(String(i));
                if (!li) return;
                me._toolbarItems.push(li);
                if (icons && set.leftBorderImage) {
                    var edge = C.el('b', me._c('toolbarsetleftedge'), li, '&nbsp;');
                    edge.style.cssText = 'float:left;background:url("' + set.leftBorderImage + '") no-repeat left center';
                }
                (set.items || []).forEach(function (it) {
                    var a = C.el('a', me._c('toolbarbutton') + ' ' + it.name, li, '&nbsp;');
                    a.href = 'javascript:void(0);';
                    a.title = it.title || it.name;
                    a.setAttribute('data-command', it.name);
                    a.style.cssFloat = 'left';
                    a.style.textDecoration = 'none';
                    if (icons && it.icon) a.style.background = 'url("' + it.icon + '") no-repeat center center';
                    if (it.marginLeft) a.style.marginLeft = it.marginLeft + 'px';
                    if (it.enabled === false) {
                        a.style.opacity = (me._disabledButtonTransparency || 30) / 100;
                        if (me._disabledButtonBackColor) a.style.backgroundColor = me._disabledButtonBackColor;
                        if (me._disabledButtonBorderColor) a.style.borderColor = me._disabledButtonBorderColor;
                        a.style.cursor = 'default';
                    }
                    a._item = it;
                    me._buttons.push(a);
                    C.on(a, 'mouseover', function () { if (it.enabled !== false) a.className += ' ' + me._c('toolbarhoverbutton').split(' ').pop(); });
                    C.on(a, 'mouseout', function () { a.className = a.className.replace(new RegExp('\\s*' + me._c('toolbarhoverbutton').split(' ').pop(), 'g'), ''); });
                    C.on(a, 'mousedown', function (e) { e.preventDefault(); });
                    C.on(a, 'click', function (e) {
                        e.preventDefault();
                        if (it.enabled === false || me._toolbarsDisabled) return;
                        me._command(it.name, a);
                    });
                    if (it.divider) {
                        var sep = C.el('b', me._c('toolbarbuttonseparator'), li, '&nbsp;');
                        sep.style.cssFloat = 'left';
                        if (me._toolBarSeparatorImage) sep.style.background = 'url("' + me._toolBarSeparatorImage + '") no-repeat center center';
                    }
                });
                if (set.optionsName) {
                    var o = C.el('a', me._c('toolbarsetoptions'), li, '&nbsp;');
                    o.href = 'javascript:void(0);';
                    o.title = set.optionsTitle || '';
                    o.style.cssFloat = 'left';
                    if (icons && set.optionsImage) o.style.background = 'url("' + set.optionsImage + '") no-repeat right center';
                    C.on(o, 'click', function (e) { e.preventDefault(); me._raise('toolBarOptionItemClick', { name: set.optionsName, index: i }); });
                }
            });
            var ul = this._part('toolbar');
            if (ul && this._toolbarContainerId && $get(this._toolbarContainerId)) {
                $get(this._toolbarContainerId).appendChild(ul);
                ul.style.visibility = '';
            }
            C.on(this._part('floatingToolBarCloseButton'), 'click', function (e) { e.preventDefault(); me._showFloatingToolBar(false); });
        },

        _showFloatingToolBar: function (show) {
            var f = this._enableToolBarFloat ? this._part('floatingToolBar') : null;
            if (!f) return;
            f.style.display = show ? '' : 'none';
            f.style.visibility = show ? 'visible' : 'hidden';
            f.style.zIndex = 9000;
        },

        _updateButtons: function () {
            var doc = this._doc(), active = this._c('activebutton').split(' ').pop();
            (this._buttons || []).forEach(function (a) {
                var it = a._item, on = false;
                if (!it.toggleEnabled && !it.groupName) return;
                try { on = doc.queryCommandState(it.name); } catch (e) { }
                a.className = a.className.replace(new RegExp('\\s*' + active, 'g'), '') + (on ? ' ' + active : '');
            });
        },

        _disableToolBars: function (disabled) {
            var me = this;
            this._toolbarsDisabled = disabled;
            (this._toolbarItems || []).forEach(function (li) {
                li.style.opacity = disabled ? '0.4' : '';
                li.style.backgroundColor = disabled && me._toolBarShadeColor ? me._toolBarShadeColor : '';
            });
        },

        _command: function (name, button) {
            var me = this, args = { command: name, cancel: false };
            this._raise('toolBarItemClick', args);
            if (args.cancel) return;
            this._saveRange();
            var n = name.toLowerCase();
            switch (n) {
                case 'fontname': return this._fontName(button);
                case 'fontsize': return this._fontSize(button);
                case 'formatblock': return this._formatBlock(button);
                case 'csslist': return this._cssList(button);
                case 'spell': return this._dictionaryEnabled === false ? null : this._spellDictionaries(button);
                case 'forecolor':
                case 'hilitecolor':
                    var cp = this._colorPickerId ? $find(this._colorPickerId) : null;
                    if (cp) cp.open(function (c) {
                        me._raise('colorSelect', { command: n, color: c });
                        if (!me._exec(n === 'forecolor' ? 'foreColor' : 'hiliteColor', c) && n === 'hilitecolor') me._exec('backColor', c);
                    });
                    return;
                case 'insertimage':
                    var ip = this._imagePickerId ? $find(this._imagePickerId) : null, img = this._current('IMG');
                    if (ip) ip.open(function (p) { me._insertImage(p, img); }, img);
                    return;
                case 'createlink': return this._hyperlinkDialog();
                case 'inserttable': return this._tableDialog();
                case 'cellsdesigner': return this._cellDialog();
                case 'codehilighter': return this._codeDialog();
                case 'wordcleanup': return this._wordDialog();
                case 'fileupload': return this._uploadDialog(function (url) { me._insertLink(url); });
                case 'filebrowser': return this._browserDialog(function (url) { me._insertLink(url); });
                case 'multifileuploader': return this._multiUploadDialog();
                case 'save': return this._save();
                case 'print': this._frame.contentWindow.focus(); return this._frame.contentWindow.print();
                case 'unselect': this._restoreRange(); this._doc().getSelection().collapseToEnd(); return this._saveRange();
                case 'deleteelement':
                    var cur = this._current();
                    if (cur) cur.parentNode.removeChild(cur);
                    return;
                case 'para': return this._exec('formatBlock', '<p>');
                case 'div': return this._exec('formatBlock', '<div>');
                case 'quote': return this._exec('formatBlock', '<blockquote>');
                case 'span':
                    var s = this._range ? this._range.toString() : '';
                    return this._exec('insertHTML', '<span>' + Daltevo.Common.encode(s || '\u00a0') + '</span>');
                case 'addrowbefore': case 'addrowafter': case 'addcolumnbefore': case 'addcolumnafter':
                case 'deleterow': case 'deletecolumn': case 'deletetable':
                    return this._table(n);
                default:
                    return this._exec(name);
            }
        },

        _insertImage: function (p, existing) {
            var C = Daltevo.Common, style = '';
            if (p.width) style += 'width:' + this._unit(p.width) + ';';
            if (p.height) style += 'height:' + this._unit(p.height) + ';';
            if (p.border) style += 'border:' + this._unit(p.border) + ' solid;';
            if (p.margin) style += 'margin:' + this._unit(p.margin) + ';';
            if (p.padding) style += 'padding:' + this._unit(p.padding) + ';';
            if (p.align) style += 'float:' + p.align + ';';
            if (existing && existing.parentNode) existing.parentNode.removeChild(existing);
            this.insertHtml('<img src="' + C.encode(p.src) + '" alt="' + C.encode(p.alt || '') + '"' + (style ? ' style="' + style + '"' : '') + ' />');
        },

        _unit: function (v) {
            return /^\d+(\.\d+)?$/.test(String(v)) ? v + 'px' : v;
        },

        _insertLink: function (url, text) {
            var C = Daltevo.Common;
            this.insertHtml('<a href="' + C.encode(url) + '">' + C.encode(text || url.replace(/^.*\//, '')) + '</a>');
        },

        // ---- drop-down lists ----
        _dropDown: function (button, kind, header, items, onPick, onClose) {
            var me = this, C = Daltevo.Common, r = button.getBoundingClientRect();
            this._closeDropDown();
            var d = this._dd = C.el('div', this._c('dropdownstyle') + ' ' + this._c('dropdown' + kind).split(' ').pop(), document.body);
            d.style.cssText = 'position:absolute;z-index:9500;background:#fff;border:1px solid #888;max-height:300px;overflow:auto;min-width:120px;' +
                'left:' + (r.left + window.pageXOffset) + 'px;top:' + (r.bottom + window.pageYOffset) + 'px';
            if (header) C.el('div', this._c('dropdownheaderstyle'), d, C.encode(header));
            items.forEach(function (it) {
                var a = C.el('a', me._c(it.cls || ('dropdown' + kind + '-item')), d, it.html || C.encode(it.label)),
                    hover = me._c(it.cls ? it.cls + '-hover' : 'dropdown' + kind + '-hover').split(' ').pop();
                a.href = 'javascript:void(0);';
                a.style.display = 'block';
                if (it.title) a.title = it.title;
                C.on(a, 'mouseover', function () { a.className += ' ' + hover; });
                C.on(a, 'mouseout', function () { a.className = a.className.replace(' ' + hover, ''); });
                C.on(a, 'mousedown', function (e) { e.preventDefault(); });
                C.on(a, 'click', function (e) {
                    e.preventDefault();
                    me._closeDropDown();
                    onPick(it.value, it);
                });
            });
            this._ddClose = onClose || null;
            this._ddOutside = C.on(document, 'mousedown', function (e) { if (!d.contains(e.target)) me._closeDropDown(); });
            if (this._enableDropDownListEffects && window.SpryEffectsWrapper && SpryEffectsWrapper.Engine)
                SpryEffectsWrapper.Engine.slide(d, true, this._dropDownListEffectDuration || 300);
            return d;
        },

        _closeDropDown: function () {
            if (!this._dd) return;
            document.removeEventListener('mousedown', this._ddOutside, false);
            if (this._dd.parentNode) this._dd.parentNode.removeChild(this._dd);
            this._dd = null;
            var f = this._ddClose;
            this._ddClose = null;
            if (f) f();
        },

        _fontName: function (b) {
            var me = this, names = this._fontNames && this._fontNames.length ? this._fontNames : ['Arial', 'Courier New', 'Georgia', 'Tahoma', 'Times New Roman', 'Verdana'];
            this._dropDown(b, 'fontname', null, names.map(function (n) {
                return { label: n, value: n, html: '<span style="font-family:' + Daltevo.Common.encode(n) + '">' + Daltevo.Common.encode(n) + '</span>' };
            }), function (v) {
                me._raise('fontnameSelect', { value: v });
                me._exec('fontName', v);
            }, function () { me._raise('fontnameClose', {}); });
        },

        _fontSize: function (b) {
            var me = this, items = [];
            for (var i = 1; i <= 7; i++) items.push({ label: String(i), value: String(i), html: '<font size="' + i + '">' + i + '</font>' });
            this._dropDown(b, 'fontsize', null, items, function (v) {
                me._raise('fontsizeSelect', { value: v });
                me._exec('fontSize', v);
            }, function () { me._raise('fontsizeClose', {}); });
        },

        _formatBlock: function (b) {
            var me = this, l = this._formatBlockLabel || {}, items = [{ label: l.p, value: 'p', html: '<p style="margin:0">' + Daltevo.Common.encode(l.p) + '</p>' }];
            for (var i = 1; i <= 6; i++) items.push({ label: l.h + ' ' + i, value: 'h' + i, html: '<h' + i + ' style="margin:0">' + Daltevo.Common.encode(l.h + ' ' + i) + '</h' + i + '>' });
            items.push({ label: l.pre, value: 'pre', html: '<pre style="margin:0">' + Daltevo.Common.encode(l.pre) + '</pre>' });
            this._dropDown(b, 'formatblock', null, items, function (v) {
                me._raise('formatBlockSelect', { value: v });
                me._exec('formatBlock', '<' + v + '>');
            }, function () { me._raise('formatBlockClose', {}); });
        },

        // The CSS class list (callback "csslist": [{className, toolTip, value}]) sets a class on the
        // selected element, or wraps the selected text in a span with it.
        _cssList: function (b) {
            var me = this;
            this._cached('csslist', {}, function (data) {
                var list = Daltevo.Common.json(data) || [];
                me._dropDown(b, 'classnamelist', null, list.map(function (c) {
                    return { label: c.className, value: c.value || c.className, title: c.toolTip };
                }), function (v) {
                    me._restoreRange();
                    var r = me._range, el = me._current();
                    if (r && !r.collapsed) {
                        var span = me._doc().createElement('span');
                        span.className = v;
                        span.appendChild(r.extractContents());
                        r.insertNode(span);
                    } else if (el) {
                        el.className = v;
                    }
                });
            });
        },

        // Runs a callback once and keeps its answer (templates, lists).
        _cached: function (command, fields, done) {
            var me = this;
            if (this._cache[command] != null) return done(this._cache[command]);
            Daltevo.Common.callback(this, command, fields, function (data) {
                me._cache[command] = data;
                done(data);
            });
        },

        // ---- views (tabs) ----
        _buildTabs: function () {
            var me = this, C = Daltevo.Common, li = this._part('tabs'), icons = this._mode === 0 || this._mode === 'Icons';
            var box = li ? li.querySelector('div') || li : null;
            if (!box) return;
            this._tabs = [];
            if (icons && this._tabLeftBorderImage) {
                var edge = C.el('b', this._c('tableftedge'), box, '&nbsp;');
                edge.style.cssText = 'float:left;background:url("' + this._tabLeftBorderImage + '") no-repeat left center';
            }
            (this._tabCollection || []).forEach(function (t) {
                var a = C.el('a', me._c('tabbutton') + ' ' + t.command, box);
                a.textContent = t.title || t.command;
                a.href = 'javascript:void(0);';
                a.title = t.title || t.command;
                a.setAttribute('data-command', t.command);
                a.style.cssFloat = 'left';
                a.style.textDecoration = 'none';
                if (t.width) a.style.width = t.width;
                if (t.marginLeft) a.style.marginLeft = t.marginLeft + 'px';
                if (icons && t.icon) a.style.background = 'url("' + t.icon + '") no-repeat center center';
                if (t.enabled === false) a.style.opacity = (me._disabledButtonTransparency || 30) / 100;
                a._tab = t;
                me._tabs.push(a);
                C.on(a, 'mouseover', function () { a.className += ' ' + me._c('tabhoverbutton').split(' ').pop(); });
                C.on(a, 'mouseout', function () { a.className = a.className.replace(new RegExp('\\s*' + me._c('tabhoverbutton').split(' ').pop(), 'g'), ''); });
                C.on(a, 'click', function (e) {
                    e.preventDefault();
                    if (t.enabled === false) return;
                    var args = { command: t.command, cancel: false };
                    me._raise('tabItemClick', args);
                    if (!args.cancel) me._switchView(t.command);
                });
                if (t.divider) {
                    var sep = C.el('b', me._c('tabbuttonseparator'), box, '&nbsp;');
                    sep.style.cssFloat = 'left';
                    if (me._toolBarSeparatorImage) sep.style.background = 'url("' + me._toolBarSeparatorImage + '") no-repeat center center';
                }
            });
            this._markTab();
        },

        _markTab: function () {
            var me = this, active = this._c('activebutton').split(' ').pop();
            (this._tabs || []).forEach(function (a) {
                a.className = a.className.replace(new RegExp('\\s*' + active, 'g'), '') + (a._tab.command === me._view ? ' ' + active : '');
            });
        },

        // designview, htmlview, htmlviewhilight, preview, warninglog.
        _switchView: function (view) {
            var me = this, C = Daltevo.Common, from = this._view, html = this.get_html(), uid = this._uniqueId, f = {};
            if (view === from) return;
            if (from === 'htmlview' && this._textarea) this._doc().body.innerHTML = this._textarea.value;
            html = from === 'htmlview' ? html : this._cleanHtml();
            this._view = view;
            C.show(this._frame, view === 'designview');
            C.show(this._textarea, view === 'htmlview');
            C.show(this._hilite, view === 'htmlviewhilight');
            C.show(this._preview, view === 'preview');
            C.show(this._log, view === 'warninglog');
            this._disableToolBars(view !== 'designview');
            this._markTab();
            f[uid + '$htmlview'] = html;
            if (view === 'htmlview') {
                this._textarea.value = html;
                if (C.findCallback(this, 'htmlview'))
                    C.callback(this, 'htmlview', f, function (data) {
                        if (me._view === 'htmlview' && me._textarea.value === html) me._textarea.value = me._validated(data);
                    });
            } else if (view === 'designview') {
                this._doc().body.innerHTML = html;
                if (from === 'htmlview' && C.findCallback(this, 'designview'))
                    C.callback(this, 'designview', f, function (data) {
                        if (me._view === 'designview') me._doc().body.innerHTML = me._validated(data);
                    });
                this._frame.contentWindow.focus();
            } else if (view === 'htmlviewhilight') {
                this._hilite.innerHTML = '';
                C.callback(this, 'htmlviewhilight', f, function (data) { me._hilite.innerHTML = data; });
            } else if (view === 'preview') {
                this._preview.innerHTML = html;
            }
        },

        // "<html>$Html$ErrorLog$Sep$<log>$Html$ErrorLog$Sep$<notification template>" -> html; the log
        // goes into the warnings view and the template is shown once.
        _validated: function (data) {
            var me = this, p = data.split('$Html$ErrorLog$Sep$'), C = Daltevo.Common;
            if (p[1] && this._log) this._log.innerHTML = p[1];
            if (p[2] && this._notifyErrors) {
                this._showDialog(p[2], function (find) {
                    C.on(find('viewlog'), 'click', function () { me._popup.close(false); me._switchView('warninglog'); });
                    C.on(find('ok'), 'click', function () {
                        var again = find('showagain');
                        if (again && !again.checked) me._notifyErrors = false;
                        me._popup.close(false);
                    });
                });
            }
            return p[0];
        },

        // ---- dialogs ----
        _showDialog: function (html, ready) {
            var me = this, id = this.get_element().id;
            if (!this._popup || !this._popup.isOpen()) {
                this._popup = new Daltevo.ModalPopup({
                    className: this._className, shaderColor: this._shaderColor, shaderOpacity: this._shaderOpacity,
                    onClose: function (byUser) { if (byUser) me._raise('popupCloseButton', {}); }
                }).show(html);
            } else {
                this._popup.setContent(html);
            }
            var find = function (s) { return me._popup.find(id, s); };
            Daltevo.Common.on(find('cancel'), 'click', function () { me._popup.close(false); });
            ready(find);
        },

        _dialog: function (command, ready) {
            var me = this;
            this._cached(command, {}, function (html) {
                if (html) me._showDialog(html, ready);
            });
        },

        _hyperlinkDialog: function (preset) {
            var me = this, C = Daltevo.Common, a = this._current('A');
            this._dialog('createlink', function (find) {
                var url = find('url'), type = find('type'), target = find('target'), text = find('text');
                var setUrl = function (u) {
                    var m = /^(https?:\/\/|mailto:|ftp:\/\/)/i.exec(u || '');
                    if (type && u) type.value = m ? m[1].toLowerCase() : '';
                    if (url) url.value = m ? u.substr(m[1].length) : (u || '');
                };
                setUrl(preset != null ? preset : (a ? a.getAttribute('href') : ''));
                if (target) target.value = a ? a.getAttribute('target') || '' : '';
                if (text) text.value = a ? a.textContent : (me._range ? me._range.toString() : '');
                C.show(find('browse'), me._enableFileUpload !== false);
                C.show(find('browseserver'), !!me._enableFileBrowser);
                var value = function () {
                    var u = url ? url.value.trim() : '';
                    return (type && !/^(https?:\/\/|mailto:|ftp:\/\/)/i.test(u) ? type.value : '') + u;
                };
                C.on(find('browse'), 'click', function () {
                    me._uploadDialog(function (u) { me._hyperlinkDialog(u); }, function () { me._hyperlinkDialog(value()); });
                });
                C.on(find('browseserver'), 'click', function () {
                    me._browserDialog(function (u) { me._hyperlinkDialog(u); }, function () { me._hyperlinkDialog(value()); });
                });
                C.on(find('ok'), 'click', function () {
                    var href = value(), t = target ? target.value : '', label = text ? text.value : '';
                    me._popup.close(false);
                    if (!url || !url.value.trim()) return;
                    if (a) {
                        a.setAttribute('href', href);
                        if (t) a.setAttribute('target', t); else a.removeAttribute('target');
                        if (label) a.textContent = label;
                        return;
                    }
                    if (me._range && !me._range.collapsed) {
                        me._exec('createLink', href);
                        var made = me._current('A');
                        if (made && t) made.setAttribute('target', t);
                        return;
                    }
                    me.insertHtml('<a href="' + C.encode(href) + '"' + (t ? ' target="' + C.encode(t) + '"' : '') + '>' +
                        C.encode(label || href) + '</a>');
                });
            });
        },

        // Single file upload: the server raises FileUploaded and answers {serverSideFilePath}.
        _uploadDialog: function (done, back) {
            var me = this, C = Daltevo.Common;
            this._dialog('fileupload', function (find) {
                var file = find('file'), msg = find('message');
                if (file && me._fileUploadMimeFilter) file.accept = me._fileUploadMimeFilter;
                if (back) C.on(find('cancel'), 'click', back);
                C.on(find('multi'), 'click', function () { me._multiUploadDialog(); });
                C.on(find('ok'), 'click', function () {
                    if (!file || !file.value) return;
                    var id = me.get_element().id + '_file';
                    if (msg) msg.innerHTML = C.encode(me._fileUploadingMessage || '');
                    C.upload(me, 'fileupload', [{ id: id, input: file }], { id: id, clientSidePath: file.value }, me._fileUploadingMessage, function (r) {
                        if (r.serverSideFilePath) {
                            me._popup.close(false);
                            done(r.serverSideFilePath);
                        } else if (msg) {
                            msg.innerHTML = '&#10007; ' + C.encode(file.value.replace(/^.*[\\\/]/, ''));
                        }
                    });
                });
            });
        },

        // The server's file tree (BrowseFilesServerRequest fills FileGalleryNode).
        _browserDialog: function (done, back) {
            var me = this, C = Daltevo.Common, chosen = null;
            C.callback(this, 'filebrowser', {}, function (html) {
                if (!html) return;
                me._showDialog(html, function (find) {
                    C.initTrees(me._popup.get_body(), function (v) {
                        chosen = v;
                        var u = find('url');
                        if (u) u.value = v;
                    });
                    if (back) C.on(find('cancel'), 'click', back);
                    C.on(find('upload'), 'click', function () { me._uploadDialog(done, back); });
                    C.on(find('ok'), 'click', function () {
                        var u = find('url');
                        chosen = u && u.value ? u.value : chosen;
                        if (!chosen) return;
                        me._popup.close(false);
                        done(chosen);
                    });
                });
            });
        },

        // Several files at once: __EVENTTARGET <id>_multifileuploader, __EVENTARGUMENT a JSON list of
        // {id, clientSidePath}; the server answers a list of {serverSideFilePath}, inserted as links.
        _multiUploadDialog: function () {
            var me = this, C = Daltevo.Common, n = 0;
            this._dialog('multifileuploader', function (find) {
                var list = find('list'), msg = find('message');
                var add = function () {
                    var row = C.el('div', me._c('multifilerow'), list), f = C.el('input', null, row);
                    f.type = 'file';
                    f.id = me.get_element().id + '_mf' + (n++);
                    if (me._multiFileUploadMimeFilter) f.accept = me._multiFileUploadMimeFilter;
                    var x = C.el('img', null, row);
                    x.src = me._fileRemoveImageUrl || '';
                    x.alt = 'x';
                    x.style.cursor = 'pointer';
                    C.on(x, 'click', function () { list.removeChild(row); });
                    C.on(f, 'change', function () { if (me._autoPromptMultiFileUpload && f === list.lastChild.firstChild) add(); });
                };
                if (list) add();
                C.on(find('add'), 'click', add);
                C.on(find('ok'), 'click', function () {
                    var files = [], arg = [];
                    Array.prototype.forEach.call(list ? list.querySelectorAll('input[type=file]') : [], function (f) {
                        if (!f.value) return;
                        files.push({ id: f.id, input: f });
                        arg.push({ id: f.id, clientSidePath: f.value });
                    });
                    if (!files.length) {
                        if (msg) msg.innerHTML = C.encode(me._fileUploadRequiredMessage || '');
                        return;
                    }
                    if (msg) msg.innerHTML = C.encode(me._multiFileUploaderProgress || '');
                    C.upload(me, 'multifileuploader', files, arg, me._multiFileUploaderProgress, function (r) {
                        me._popup.close(false);
                        (r || []).forEach(function (it) { if (it.serverSideFilePath) me._insertLink(it.serverSideFilePath); });
                    });
                });
            });
        },

        // Table designer: a new table, or the attributes of the table holding the selection.
        _tableDialog: function () {
            var me = this, C = Daltevo.Common, table = this._current('TABLE');
            this._dialog('inserttable', function (find) {
                var v = function (n) { var e = find(n); return e ? e.value.trim() : ''; };
                var set = function (n, x) { var e = find(n); if (e && x != null) e.value = x; };
                C.show(find('update'), !!table);
                C.show(find('ok'), !table);
                C.show(find('sizes'), !table);
                if (table) {
                    set('width', table.style.width || table.getAttribute('width'));
                    set('height', table.style.height || table.getAttribute('height'));
                    set('border', table.getAttribute('border'));
                    set('bordercolor', table.style.borderColor);
                    set('borderstyle', table.style.borderStyle);
                    set('cellpadding', table.getAttribute('cellpadding'));
                    set('cellspacing', table.getAttribute('cellspacing'));
                    set('bgcolor', table.style.backgroundColor);
                    set('summary', table.getAttribute('summary'));
                }
                var apply = function (t) {
                    var s = t.style;
                    s.width = v('width') ? me._unit(v('width')) : '';
                    s.height = v('height') ? me._unit(v('height')) : '';
                    s.borderColor = v('bordercolor');
                    s.borderStyle = v('borderstyle');
                    s.backgroundColor = v('bgcolor');
                    ['border', 'cellpadding', 'cellspacing', 'summary'].forEach(function (a) {
                        if (v(a)) t.setAttribute(a, v(a)); else t.removeAttribute(a);
                    });
                };
                C.on(find('update'), 'click', function () { apply(table); me._popup.close(false); });
                C.on(find('ok'), 'click', function () {
                    var rows = parseInt(v('rows'), 10) || 2, cols = parseInt(v('columns'), 10) || 2, t = me._doc().createElement('table');
                    for (var r = 0; r < rows; r++) {
                        var tr = t.insertRow(-1);
                        for (var c = 0; c < cols; c++) tr.insertCell(-1).innerHTML = '&nbsp;';
                    }
                    apply(t);
                    me._popup.close(false);
                    me.insertHtml(t.outerHTML);
                });
                me._colorButtons(find);
            });
        },

        _cellDialog: function () {
            var me = this, C = Daltevo.Common, cell = this._current('TD,TH');
            if (!cell) return;
            this._dialog('cellsdesigner', function (find) {
                var v = function (n) { var e = find(n); return e ? (e.type === 'checkbox' ? e.checked : e.value.trim()) : ''; };
                var set = function (n, x) { var e = find(n); if (!e) return; if (e.type === 'checkbox') e.checked = !!x; else e.value = x || ''; };
                var s = cell.style;
                set('width', s.width); set('height', s.height); set('align', s.textAlign); set('valign', s.verticalAlign);
                set('nowrap', s.whiteSpace === 'nowrap'); set('colspan', cell.colSpan); set('rowspan', cell.rowSpan);
                set('bgcolor', s.backgroundColor); set('bordercolor', s.borderColor); set('border', s.borderWidth); set('borderstyle', s.borderStyle);
                C.on(find('ok'), 'click', function () {
                    s.width = v('width') ? me._unit(v('width')) : '';
                    s.height = v('height') ? me._unit(v('height')) : '';
                    s.textAlign = v('align');
                    s.verticalAlign = v('valign');
                    s.whiteSpace = v('nowrap') ? 'nowrap' : '';
                    s.backgroundColor = v('bgcolor');
                    s.borderColor = v('bordercolor');
                    s.borderWidth = v('border') ? me._unit(v('border')) : '';
                    s.borderStyle = v('borderstyle');
                    cell.colSpan = parseInt(v('colspan'), 10) || 1;
                    cell.rowSpan = parseInt(v('rowspan'), 10) || 1;
                    me._popup.close(false);
                });
                me._colorButtons(find);
            });
        },

        // Buttons "<field>picker" next to colour fields open the embedded colour picker.
        _colorButtons: function (find) {
            var me = this, cp = this._colorPickerId ? $find(this._colorPickerId) : null, body = this._popup.get_body();
            Array.prototype.forEach.call(body.querySelectorAll('[data-colorfor]'), function (b) {
                Daltevo.Common.on(b, 'click', function () {
                    var f = find(b.getAttribute('data-colorfor'));
                    if (cp && f) cp.open(function (c) { f.value = c; }, f.value);
                });
            });
        },

        // Row/column operations on the table holding the selection.
        _table: function (op) {
            var cell = this._current('TD,TH'), table = this._current('TABLE');
            if (!table) return;
            if (op === 'deletetable') return table.parentNode.removeChild(table);
            if (!cell) return;
            var tr = cell.parentNode, idx = cell.cellIndex, i, row;
            switch (op) {
                case 'addrowbefore':
                case 'addrowafter':
                    row = table.insertRow(tr.rowIndex + (op === 'addrowafter' ? 1 : 0));
                    for (i = 0; i < tr.cells.length; i++) row.insertCell(-1).innerHTML = '&nbsp;';
                    break;
                case 'deleterow':
                    table.deleteRow(tr.rowIndex);
                    break;
                case 'addcolumnbefore':
                case 'addcolumnafter':
                    for (i = 0; i < table.rows.length; i++) {
                        row = table.rows[i];
                        row.insertCell(Math.min(row.cells.length, idx + (op === 'addcolumnafter' ? 1 : 0))).innerHTML = '&nbsp;';
                    }
                    break;
                case 'deletecolumn':
                    for (i = 0; i < table.rows.length; i++) if (table.rows[i].cells.length > idx) table.rows[i].deleteCell(idx);
                    break;
            }
            if (!table.rows.length) table.parentNode.removeChild(table);
        },

        // Code highlighting: "<code>$code$hilighter$sep$<line numbers>$code$hilighter$sep$<language>
        // $code$hilighter$sep$<show language>" in <uniqueId>$codehilighting; the answer is inserted.
        _codeDialog: function () {
            var me = this, C = Daltevo.Common, sep = '$code$hilighter$sep$';
            this._dialog('codehilighter', function (find) {
                C.on(find('ok'), 'click', function () {
                    var code = find('code'), lang = find('language'), ln = find('linenumbers'), show = find('showlanguage'), f = {};
                    if (!code || !code.value) return;
                    f[me._uniqueId + '$codehilighting'] = code.value + sep + (ln && ln.checked ? 'true' : 'false') + sep +
                        (lang ? lang.value : 'C#') + sep + (show && show.checked ? 'true' : 'false');
                    me._popup.close(false);
                    C.callback(me, 'codehilighting', f, function (html) { me.insertHtml(html); });
                });
            });
        },

        // Word clean-up: the pasted HTML goes to <uniqueId>$wordcleanup; the cleaned HTML is inserted.
        _wordDialog: function () {
            var me = this, C = Daltevo.Common;
            this._dialog('wordcleanup', function (find) {
                var src = find('source');
                if (src) src.focus();
                C.on(find('ok'), 'click', function () {
                    var f = {}, html = src ? (src.tagName === 'TEXTAREA' ? src.value : src.innerHTML) : '';
                    if (!html.trim()) return;
                    f[me._uniqueId + '$wordcleanup'] = html;
                    me._popup.close(false);
                    C.callback(me, 'wordpastingcleanup', f, function (data) {
                        var p = data.split('$Html$ErrorLog$Sep$');
                        if (p[1] && me._log) me._log.innerHTML = p[1];
                        me.insertHtml(p[0]);
                    });
                });
            });
        },

        // ---- spell checking ----
        _spellDictionaries: function (b) {
            var me = this;
            this._cached('spell', {}, function (data) {
                var list = (data || '').split(';').filter(function (x) { return x; }).map(function (x) {
                    var i = x.lastIndexOf(':');
                    return { label: x.substr(0, i), value: x.substr(i + 1) };
                });
                if (list.length <= 1) return me._spellCheck(list.length ? list[0].value : '');
                me._dropDown(b, 'spellchecker', null, list, function (v) { me._spellCheck(v); });
            });
        },

        _spellCheck: function (dictionary) {
            var me = this, C = Daltevo.Common, uid = this._uniqueId, f = {}, sep = '$spell$checker$complete$sep$';
            if (this._view !== 'designview') this._switchView('designview');
            this._dictionary = dictionary;
            f[uid + '$editortext'] = this._cleanHtml();
            f[uid + '$dictionaryselection'] = dictionary;
            f[uid + '$displayspellingcompletemessage'] = this._spellMessage ? this._spellMessage.value : '1';
            f[uid + '$ignorewords'] = this._ignore ? this._ignore.value : '';
            C.callback(this, 'selecteddictionary', f, function (data) {
                var p = data.split(sep), count = parseInt(p[2], 10) || 0;
                if (count > 0 && p[0]) me._doc().body.innerHTML = p[0];
                if (p[1] && p[1] !== 'null') {
                    me._showDialog(p[1], function (find) {
                        C.on(find('ok'), 'click', function () {
                            var again = find('showagain');
                            if (again && !again.checked && me._spellMessage) me._spellMessage.value = '';
                            me._popup.close(false);
                        });
                    });
                }
            });
        },

        // Suggestions for a marked word: "<word>$word$suggestion$sep$<mark id>" in
        // <uniqueId>$wordforsuggestion; the answer is "a;b;c$word$suggestion$sep$<mark id>".
        _suggest: function (mark) {
            var me = this, C = Daltevo.Common, uid = this._uniqueId, f = {}, sep = '$word$suggestion$sep$';
            f[uid + '$wordforsuggestion'] = mark.textContent + sep + mark.id;
            f[uid + '$dictionaryselection'] = this._dictionary || '';
            C.callback(this, 'wordsuggestion', f, function (data) {
                var p = data.split(sep), words = (p[0] || '').split(';').filter(function (w) { return w; });
                var b = me._doc().getElementById(p[1]) || mark, items = words.map(function (w) {
                    return { label: w, value: w, cls: 'dropdownspellsuggestion-menu' };
                });
                items.push({ label: me._ignoreLabel || 'Ignore', value: null, cls: 'dropdownspellsuggestion-menu' });
                var r = me._frame.getBoundingClientRect(), br = b.getBoundingClientRect();
                var anchor = { getBoundingClientRect: function () { return { left: r.left + br.left, bottom: r.top + br.bottom }; } };
                me._dropDown(anchor, 'spellsuggestion', me._suggestionListHeaderTitle, items, function (v) {
                    if (v == null) {
                        if (me._ignore) me._ignore.value += (me._ignore.value ? '|' : '') + b.textContent;
                        me._unmark(me._doc().body, b.textContent);
                    } else if (b.parentNode) {
                        b.parentNode.replaceChild(me._doc().createTextNode(v), b);
                    }
                });
            });
        },

        // ---- saving ----
        _save: function () {
            var me = this, C = Daltevo.Common, args = { cancel: false, html: this._cleanHtml() };
            this._raise('saving', args);
            if (args.cancel) return;
            if (C.findCallback(this, 'save')) {
                var f = {};
                f[this._uniqueId + '$editortext'] = args.html;
                f['iscallback$save$Daltevo'] = '1';
                return C.callback(this, 'save', f, function (data) {
                    var r = C.json(data) || {};
                    me._raise('saved', { messageFromServer: r.messageFromServer });
                });
            }
            var form = C.form(this);
            this._prepareForPostback();
            if (form) form.submit();
        }
    };

    Daltevo.Editor.registerClass('Daltevo.Editor', Sys.UI.Control);
    Daltevo.Common.define(Daltevo.Editor,
        'toolBarCollection toolbarContainerId tabCollection formatBlockLabel className shaderColor shaderOpacity ' +
        'toolBarShadeColor ignoreLabel suggestionListHeaderTitle callbacks cssListEnabled dictionaryEnabled ' +
        'enableToolBarFloat uniqueId updatePanelProgressId disabledButtonBackColor disabledButtonTransparency ' +
        'disabledButtonBorderColor toolBarSeparatorImage tabLeftBorderImage mode imagePickerId colorPickerId ' +
        'formElementId postbackAllFormData cssClassIdentifiers externalStyleSheet externalStyleSheets ' +
        'externalStyleSheetReferences dataFileUrl direction height transparentImageUrl autoSwitchTextDirection ' +
        'autoResolveToAbsolutePath fileUploadRequiredMessage autoPromptMultiFileUpload multiFileUploaderProgress ' +
        'fileRemoveImageUrl fileUploadingMessage enableFileBrowser enableFileUpload fileUploadMimeFilter ' +
        'multiFileUploadMimeFilter enableDropDownListEffects dropDownListEffectDuration maxLength fontNames',
        'toolBarItemClick tabItemClick toolBarOptionItemClick popupCloseButton colorSelect fontsizeSelect ' +
        'maxLengthReached fontsizeClose fontnameSelect fontnameClose formatBlockSelect formatBlockClose saving saved');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
