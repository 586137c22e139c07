// Daltevo.SlidePane: the toggle button (<id>_togglebutton) slides the body (<id>_body) in and out:
// its height with a horizontal toggle button (under the body), its width with a vertical one
// (beside it). The button's class switches between "expanded" and "collapsed".
Type.registerNamespace('Daltevo');

if (!Daltevo.SlidePane) {
    Daltevo.SlidePane = function (element) {
        Daltevo.SlidePane.initializeBase(this, [element]);
        this._expanded = true;
        this._enableEffects = true;
        this._orientation = 0;
        this._toggleButtonFloat = 0;
    };

    Daltevo.SlidePane.prototype = {
        initialize: function () {
            Daltevo.SlidePane.callBaseMethod(this, 'initialize');
            var me = this, id = this.get_element().id;
            this._body = $get(id + '_body');
            this._button = $get(id + '_togglebutton');
            Daltevo.Common.on(this._button, 'click', this._click = function (e) {
                e.preventDefault();
                me.toggle();
            });
        },

        dispose: function () {
            if (this._button) this._button.removeEventListener('click', this._click, false);
            if (this._fx) this._fx.cancel();
            Daltevo.SlidePane.callBaseMethod(this, 'dispose');
        },

        _vertical: function () {
            var o = this._orientation;
            return o === 1 || o === 'Vertical' || /\bvertical\b/.test(this._button ? this._button.className : '');
        },

        toggle: function () {
            var me = this, show = !this._expanded, b = this._button, E = window.SpryEffectsWrapper && SpryEffectsWrapper.Engine;
            if (!this._body) return;
            this._expanded = show;
            if (b) b.className = b.className.replace(/\s*\b(expanded|collapsed)\b/g, '') +
                (/\bcollapsed\b/.test(b.className) ? ' expanded' : ' collapsed');
            if (this._fx) this._fx.cancel();
            var done = function () { me._raise('onSlideToggle', { expanded: show }); };
            if (this._enableEffects && E) {
                this._fx = E.slide(this._body, show, 400, this._vertical(), done);
            } else {
                this._body.style.display = show ? '' : 'none';
                done();
            }
        }
    };

    Daltevo.SlidePane.registerClass('Daltevo.SlidePane', Sys.UI.Control);
    Daltevo.Common.define(Daltevo.SlidePane,
        'className expanded orientation toggleButtonFloat enableEffects',
        'beginWebRequest endWebRequest onSlideToggle');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
