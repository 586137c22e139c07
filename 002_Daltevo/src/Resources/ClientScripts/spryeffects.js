// Small animation engine behind the effects (SpryEffectsWrapper.Engine): timed steps with named
// transitions, and the effects that the server's effect classes describe (their JSON: effect,
// duration, fps, from, to, toggle, transition, ...).
Type.registerNamespace('SpryEffectsWrapper');

if (!SpryEffectsWrapper.Engine) (function () {
    var E = SpryEffectsWrapper.Engine = {};

    // Position 0..1 in time -> position 0..1 in value.
    E.transitions = {
        linearTransition: function (t) { return t; },
        sinusoidalTransition: function (t) { return 0.5 - Math.cos(t * Math.PI) / 2; },
        squareTransition: function (t) { return t * t; },
        squarerootTransition: function (t) { return Math.sqrt(t); },
        fifthTransition: function (t) { return 1 - Math.pow(1 - t, 5); },
        circleTransition: function (t) { return Math.sqrt(1 - (1 - t) * (1 - t)); },
        pulsateTransition: function (t) { return 0.5 - Math.cos(t * 5 * 2 * Math.PI) / 2; },
        growSpecificTransition: function (t) { return t < 0.5 ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t); }
    };

    function num(v, def) {
        var n = parseFloat(v);
        return isNaN(n) ? def : n;
    }
    function isPercent(v) {
        return /%\s*$/.test(String(v == null ? '' : v));
    }
    E.num = num;

    // Runs step(value 0..1 after the transition) for the duration, then done(). Returns {cancel()}.
    E.animate = function (duration, transition, step, done, fps) {
        var f = typeof transition === 'function' ? transition : (E.transitions[transition] || E.transitions.linearTransition);
        var start = Date.now(), stopped = false, ms = Math.max(10, 1000 / (fps || 60));
        duration = num(duration, 1000);
        function tick() {
            if (stopped) return;
            var t = duration > 0 ? Math.min(1, (Date.now() - start) / duration) : 1;
            step(f(t), t);
            if (t < 1) setTimeout(tick, ms);
            else if (done) done();
        }
        tick();
        return { cancel: function () { stopped = true; } };
    };

    function parseColor(c) {
        var m;
        c = String(c || '').trim();
        if (/^#[0-9a-f]{3}$/i.test(c)) c = '#' + c[1] + c[1] + c[2] + c[2] + c[3] + c[3];
        if ((m = /^#([0-9a-f]{2})([0-9a-f]{2})([0-9a-f]{2})$/i.exec(c))) return [parseInt(m[1], 16), parseInt(m[2], 16), parseInt(m[3], 16)];
        if ((m = /rgba?\((\d+),\s*(\d+),\s*(\d+)/.exec(c))) return [+m[1], +m[2], +m[3]];
        return null;
    }
    function mix(a, b, v) {
        return 'rgb(' + [0, 1, 2].map(function (i) { return Math.round(a[i] + (b[i] - a[i]) * v); }).join(',') + ')';
    }
    E.parseColor = parseColor;

    function size(el) {
        return { w: el.offsetWidth, h: el.offsetHeight, sw: el.scrollWidth, sh: el.scrollHeight };
    }
    // A Unit value ("50%", "20px", "20") as pixels of full.
    function px(v, full, def) {
        if (v == null || v === '') return def;
        return isPercent(v) ? full * num(v, 0) / 100 : num(v, def);
    }

    // Each effect: function (el, o) -> { from, to, apply(el, value, o, state), before, after }
    // where value runs 0..1 between from (0) and to (1).
    E.effects = {
        Fade: function (el, o) {
            var from = num(o.from, 100), to = num(o.to, 0);
            if (from > 1 || to > 1) { from /= 100; to /= 100; }
            return { step: function (v) { el.style.opacity = from + (to - from) * v; } };
        },
        Blind: function (el, o) {
            var s = size(el), full = s.sh || s.h, from = px(o.from, full, full), to = px(o.to, full, 0);
            el.style.overflow = 'hidden';
            return {
                step: function (v) { el.style.height = Math.max(0, from + (to - from) * v) + 'px'; },
                end: function () { if (to >= full) el.style.height = ''; }
            };
        },
        Slide: function (el, o) {
            var horizontal = !!o.horizontal, s = size(el), full = horizontal ? (s.sw || s.w) : (s.sh || s.h);
            var from = px(o.from, full, full), to = px(o.to, full, 0), prop = horizontal ? 'width' : 'height';
            el.style.overflow = 'hidden';
            return {
                step: function (v) { el.style[prop] = Math.max(0, from + (to - from) * v) + 'px'; },
                end: function () { if (to >= full) el.style[prop] = ''; }
            };
        },
        Grow: function (el, o) {
            var s = size(el), from = px(o.from, 100, 0) / 100, to = px(o.to, 100, 100) / 100;
            if (!isPercent(o.from) && num(o.from, 0) > 1) from = num(o.from, 0) / 100;
            if (!isPercent(o.to) && num(o.to, 100) > 1) to = num(o.to, 100) / 100;
            el.style.overflow = 'hidden';
            return {
                step: function (v) {
                    var k = from + (to - from) * v;
                    el.style.width = s.w * k + 'px';
                    el.style.height = s.h * k + 'px';
                    if (o.growCenter !== false) el.style.marginLeft = (s.w - s.w * k) / 2 + 'px';
                },
                end: function () { if (to >= 1) { el.style.width = el.style.height = el.style.marginLeft = ''; } }
            };
        },
        Squish: function (el, o) {
            var f = E.effects.Grow(el, { from: o.from == null ? '100%' : o.from, to: o.to == null ? '0%' : o.to, growCenter: false });
            return f;
        },
        Size: function (el, o) {
            var s = size(el), fw = px(o.fromWidth, s.w, s.w), fh = px(o.fromHeight, s.h, s.h), tw = px(o.toWidth, s.w, s.w), th = px(o.toHeight, s.h, s.h);
            el.style.overflow = 'hidden';
            return {
                step: function (v) {
                    el.style.width = fw + (tw - fw) * v + 'px';
                    el.style.height = fh + (th - fh) * v + 'px';
                }
            };
        },
        Move: function (el, o) {
            var fx = num(o.fromX, 0), fy = num(o.fromY, 0), tx = num(o.toX, 0), ty = num(o.toY, 0);
            if (!el.style.position) el.style.position = 'relative';
            return {
                step: function (v) {
                    el.style.left = fx + (tx - fx) * v + 'px';
                    el.style.top = fy + (ty - fy) * v + 'px';
                }
            };
        },
        Pulsate: function (el, o) {
            var from = num(o.from, 100), to = num(o.to, 0);
            if (from > 1 || to > 1) { from /= 100; to /= 100; }
            return {
                transition: 'pulsateTransition',
                step: function (v) { el.style.opacity = from + (to - from) * v; },
                end: function () { el.style.opacity = ''; }
            };
        },
        Puff: function (el, o) {
            var s = size(el);
            if (!el.style.position) el.style.position = 'relative';
            return {
                step: function (v) {
                    el.style.opacity = 1 - v;
                    el.style.transform = 'scale(' + (1 + v) + ')';
                },
                end: function () { el.style.transform = ''; if (!o.toggle) el.style.display = 'none'; }
            };
        },
        DropOut: function (el, o) {
            if (!el.style.position) el.style.position = 'relative';
            return {
                step: function (v) {
                    el.style.top = 100 * v + 'px';
                    el.style.opacity = 1 - v;
                },
                end: function () { el.style.top = ''; if (!o.toggle) el.style.display = 'none'; }
            };
        },
        Highlight: function (el, o) {
            var old = el.style.backgroundColor, a = parseColor(o.startColor || o.from) || [255, 255, 153],
                b = parseColor(o.endColor || o.to) || parseColor(getComputedStyle(el).backgroundColor) || [255, 255, 255];
            return {
                step: function (v) { el.style.backgroundColor = mix(a, b, v); },
                end: function () { el.style.backgroundColor = o.restoreColor || old; }
            };
        },
        Color: function (el, o) {
            var a = parseColor(o.startColor) || [255, 255, 255], b = parseColor(o.endColor) || [0, 0, 0];
            return { step: function (v) { el.style.backgroundColor = mix(a, b, v); } };
        },
        Shake: function (el, o) {
            if (!el.style.position) el.style.position = 'relative';
            return {
                transition: 'linearTransition',
                step: function (v) { el.style.left = Math.round(Math.sin(v * 8 * Math.PI) * 20 * (1 - v)) + 'px'; },
                end: function () { el.style.left = ''; }
            };
        },
        Fold: function (el, o) {
            var s = size(el);
            el.style.overflow = 'hidden';
            return {
                step: function (v) {
                    if (v < 0.5) el.style.height = Math.max(10, s.h * (1 - v * 2)) + 'px';
                    else el.style.width = s.w * (1 - (v - 0.5) * 2) + 'px';
                },
                end: function () { el.style.display = 'none'; el.style.width = el.style.height = ''; }
            };
        }
    };

    // Runs one effect description on el. With toggle set, each later run goes the other way.
    // cb: { onStep(v), onDone() }. Returns {cancel()}.
    E.run = function (el, o, cb) {
        cb = cb || {};
        var name = o.effect || o.name, maker = E.effects[name], reverse = !!(o.toggle && el['_fx_' + name]);
        if (!maker || !el) {
            if (cb.onDone) cb.onDone();
            return { cancel: function () { } };
        }
        if (o.toggle) el['_fx_' + name] = !el['_fx_' + name];
        if (el.style.display === 'none' && name !== 'Fold') el.style.display = '';
        var fx = maker(el, o);
        if (typeof window[o.setup] === 'function') window[o.setup](el, o);
        return E.animate(o.duration, o.transition || fx.transition, function (v) {
            fx.step(reverse ? 1 - v : v);
            if (cb.onStep) cb.onStep(v);
        }, function () {
            if (fx.end && !reverse) fx.end();
            if (typeof window[o.finish] === 'function') window[o.finish](el, o);
            if (cb.onDone) cb.onDone();
        }, o.fps);
    };

    // Shows or hides el by sliding its height (or width); used for drop-downs and panes.
    E.slide = function (el, show, duration, horizontal, done) {
        var prop = horizontal ? 'width' : 'height', full;
        el.style.display = '';
        el.style.overflow = 'hidden';
        el.style[prop] = '';
        full = horizontal ? el.scrollWidth : el.scrollHeight;
        return E.animate(duration || 300, 'sinusoidalTransition', function (v) {
            el.style[prop] = (show ? v : 1 - v) * full + 'px';
        }, function () {
            el.style[prop] = '';
            el.style.overflow = '';
            if (!show) el.style.display = 'none';
            if (done) done();
        });
    };
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
