// SpryEffectsWrapper.Effects: runs the configured effects (effectsList) on the target element,
// on the activation event (specialEffectActivationOn, e.g. "click"), or once at load when none is set.
// runMode 0 runs the effects one after another; any other value runs them together.
Type.registerNamespace('SpryEffectsWrapper');

if (!SpryEffectsWrapper.Effects) {
    SpryEffectsWrapper.Effects = function () {
        SpryEffectsWrapper.Effects.initializeBase(this);
        this._effectsList = [];
        this._runMode = 0;
        this._running = [];
    };

    SpryEffectsWrapper.Effects.prototype = {
        initialize: function () {
            SpryEffectsWrapper.Effects.callBaseMethod(this, 'initialize');
            var me = this, el = this._targetControlId ? $get(this._targetControlId) : null;
            if (!el) return;
            this._target = el;
            if (this._specialEffectActivationOn) {
                this._handler = function () { me.run(); };
                el.addEventListener(String(this._specialEffectActivationOn).toLowerCase().replace(/^on/, ''), this._handler, false);
            } else {
                Sys.Application.add_load(this._loaded = function () {
                    Sys.Application.remove_load(me._loaded);
                    me.run();
                });
            }
        },

        dispose: function () {
            if (this._handler && this._target)
                this._target.removeEventListener(String(this._specialEffectActivationOn).toLowerCase().replace(/^on/, ''), this._handler, false);
            this.cancel();
            SpryEffectsWrapper.Effects.callBaseMethod(this, 'dispose');
        },

        run: function () {
            var me = this, list = this._effectsList || [], E = SpryEffectsWrapper.Engine, i = 0;
            if (!this._target || !list.length) return;
            this.cancel();
            this._raise('onToggle', { target: this._target });
            var one = function (fx, next) {
                me._raise('onPreEffect', { effect: fx });
                me._running.push(E.run(me._target, fx, {
                    onStep: function (v) { me._raise('onStep', { effect: fx, position: v }); },
                    onDone: function () {
                        me._raise('onPostEffect', { effect: fx });
                        me._raise('onObserver', { effect: fx, finished: true });
                        if (next) next();
                    }
                }));
            };
            if (this._runMode === 0 || this._runMode === 'UseDefault') {
                var chain = function () { if (i < list.length) one(list[i++], chain); };
                chain();
            } else {
                list.forEach(function (fx) { one(fx, null); });
            }
        },

        cancel: function () {
            if (this._running.length) this._raise('onCancel', {});
            this._running.forEach(function (r) { r.cancel(); });
            this._running = [];
        }
    };

    SpryEffectsWrapper.Effects.registerClass('SpryEffectsWrapper.Effects', Sys.Component);
    (function (type, props, events) {
        var p = type.prototype;
        props.split(' ').forEach(function (n) {
            p['get_' + n] = function () { return this['_' + n]; };
            p['set_' + n] = function (v) { this['_' + n] = v; };
        });
        events.split(' ').forEach(function (n) {
            p['add_' + n] = function (h) { this.get_events().addHandler(n, h); };
            p['remove_' + n] = function (h) { this.get_events().removeHandler(n, h); };
        });
        p._raise = function (n, args) {
            var h = this.get_events().getHandler(n);
            if (h) h(this, args || Sys.EventArgs.Empty);
        };
    })(SpryEffectsWrapper.Effects, 'effectsList runMode specialEffectActivationOn targetControlId',
        'onPreEffect onPostEffect onStep onCancel onToggle onObserver');
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
