// Daltevo.ColorPicker: the target control (or the picker's icon) opens the ColorPickerDesigner
// dialog (callback "colorpicker"); the chosen colour (#rrggbb) goes into the hidden field
// <uniqueId>$properties, which the server reads on post-back (ColorSelectionChanged), and into the
// target (value of an input, background of other elements).
// Template ids: <id>_palette, <id>_preview, <id>_hex, <id>_ok, <id>_cancel.
Type.registerNamespace('Daltevo');

if (!Daltevo.ColorPicker) {
    Daltevo.ColorPicker = function (element) {
        Daltevo.ColorPicker.initializeBase(this, [element]);
        this._targetControlActivationOn = 'click';
        this._callbacks = [];
    };

    Daltevo.ColorPicker.prototype = {
        initialize: function () {
            Daltevo.ColorPicker.callBaseMethod(this, 'initialize');
            var me = this, t = this._targetControlId ? $get(this._targetControlId) : null;
            this._field = $get(this.get_element().id + '_properties');
            if (t) {
                this._target = t;
                t.addEventListener(this._targetControlActivationOn || 'click', this._open = function (e) {
                    if (e) e.preventDefault();
                    me._raise('targetControl', { target: t });
                    me.open();
                }, false);
            }
        },

        dispose: function () {
            if (this._target && this._open) this._target.removeEventListener(this._targetControlActivationOn || 'click', this._open, false);
            if (this._popup) this._popup.close();
            Daltevo.ColorPicker.callBaseMethod(this, 'dispose');
        },

        get_selectedColor: function () {
            return this._field ? this._field.value : '';
        },

        // Opens the dialog; onSelect(color) is called with the chosen colour (used by the Editor).
        open: function (onSelect, current) {
            var me = this;
            this._onSelect = onSelect || null;
            if (this._template) return this._show(current);
            Daltevo.Common.callback(this, 'colorpicker', {}, function (html) {
                me._template = html;
                me._show(current);
            });
        },

        _show: function (current) {
            var me = this, C = Daltevo.Common, id = this.get_element().id, cn = this._className, p, pal, hex, prev;
            p = this._popup = new Daltevo.ModalPopup({
                className: cn, shaderColor: this._shaderColor, shaderOpacity: this._shaderOpacity,
                onClose: function (byUser) { if (byUser) me._raise('cancelButton', {}); me._popup = null; }
            }).show(this._template);
            pal = p.find(id, 'palette');
            hex = p.find(id, 'hex');
            prev = p.find(id, 'preview');
            var pick = function (c) {
                if (hex) hex.value = c;
                if (prev) prev.style.backgroundColor = c;
            };
            if (pal) {
                var v = ['00', '33', '66', '99', 'cc', 'ff'], html = '';
                for (var row = 0; row < 12; row++) {
                    html += '<div style="overflow:hidden">';
                    for (var col = 0; col < 18; col++)
                        html += cell('#' + v[Math.floor(row / 6) * 3 + Math.floor(col / 6)] + v[row % 6] + v[col % 6]);
                    html += '</div>';
                }
                pal.innerHTML = html;
                C.on(pal, 'click', function (e) {
                    var c = e.target.getAttribute('data-color');
                    if (!c) return;
                    pick(c);
                    me._raise('colorSelect', { color: c });
                });
                C.on(pal, 'dblclick', function (e) { if (e.target.getAttribute('data-color')) me._ok(hex ? hex.value : ''); });
                C.on(pal, 'mouseover', function (e) { var c = e.target.getAttribute('data-color'); if (c) me._raise('colorMouseOver', { color: c }); });
                C.on(pal, 'mouseout', function (e) { var c = e.target.getAttribute('data-color'); if (c) me._raise('colorMouseOut', { color: c }); });
            }
            C.on(hex, 'input', function () { if (prev) prev.style.backgroundColor = hex.value; });
            pick(current || this.get_selectedColor() || '#000000');
            C.on(p.find(id, 'ok'), 'click', function () { me._ok(hex ? hex.value : ''); });
            C.on(p.find(id, 'cancel'), 'click', function () { p.close(true); });

            function cell(c) {
                return '<span class="' + C.cls(cn, 'colorcell') + '" data-color="' + c + '" title="' + c +
                    '" style="float:left;width:12px;height:12px;cursor:pointer;background:' + c + '"></span>';
            }
        },

        _ok: function (c) {
            c = (c || '').trim();
            if (c && c[0] !== '#' && /^[0-9a-f]{6}$/i.test(c)) c = '#' + c;
            if (this._field) this._field.value = c;
            var t = this._target;
            if (t && /^(INPUT|TEXTAREA)$/.test(t.tagName) && t.type !== 'image') t.value = c;
            else if (t) t.style.backgroundColor = c;
            this._raise('okButton', { color: c });
            var f = this._onSelect;
            this._onSelect = null;
            if (this._popup) this._popup.close(false);
            if (f) f(c);
        }
    };

    Daltevo.ColorPicker.registerClass('Daltevo.ColorPicker', Sys.UI.Control);
    Daltevo.Common.define(Daltevo.ColorPicker,
        'className shaderColor shaderOpacity callbacks targetControlId targetControlActivationOn uniqueId ' +
        'updatePanelProgressId formElementId postbackAllFormData',
        'targetControl beginWebRequest endWebRequest okButton cancelButton colorMouseOut colorMouseOver colorSelect');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
