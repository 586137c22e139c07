// Shared client helpers of the Daltevo controls (loaded first by every control script).
// Callbacks post to the page's form action:
//   iscallback$<uniqueId> = 1, formdata$<uniqueId> = <commandArgument>, plus the control's data fields;
// the server answers "<commandArgument>$callbackdata$<clientId>$sep$<data>".
// Uploads post the whole form with __EVENTTARGET = <clientId>_fileupload (or _multifileuploader)
// and __EVENTARGUMENT = JSON {id, clientSidePath}; the answer is plain JSON.
Type.registerNamespace('Daltevo');

if (!Daltevo.Common) (function () {
    var C = Daltevo.Common = {};

    // get_/set_ pairs for each property name and add_/remove_ pairs for each event name.
    C.define = function (type, props, events) {
        var p = type.prototype;
        (props || '').split(' ').forEach(function (n) {
            if (!n) return;
            if (!p['get_' + n]) p['get_' + n] = function () { return this['_' + n]; };
            if (!p['set_' + n]) p['set_' + n] = function (v) { this['_' + n] = v; };
        });
        (events || '').split(' ').forEach(function (n) {
            if (!n) return;
            p['add_' + n] = function (h) { this.get_events().addHandler(n, h); };
            p['remove_' + n] = function (h) { this.get_events().removeHandler(n, h); };
        });
        p._raise = function (n, args) {
            var h = this.get_events().getHandler(n);
            if (h) h(this, args || Sys.EventArgs.Empty);
            return args;
        };
    };

    // "<className>-<suffix>", the way the server builds its class names.
    C.cls = function (className, suffix) {
        return (className || '') + '-' + suffix;
    };

    C.el = function (tag, className, parent, html) {
        var e = document.createElement(tag);
        if (className) e.className = className;
        if (html != null) e.innerHTML = html;
        if (parent) parent.appendChild(e);
        return e;
    };

    C.on = function (el, ev, fn) {
        if (el) el.addEventListener(ev, fn, false);
        return fn;
    };

    C.show = function (el, visible) {
        if (el) el.style.display = visible ? '' : 'none';
    };

    C.encode = function (s) {
        return String(s == null ? '' : s).replace(/&/g, '&amp;').replace(/</g, '&lt;')
            .replace(/>/g, '&gt;').replace(/"/g, '&quot;');
    };

    C.json = function (s) {
        try { return JSON.parse(s); } catch (e) { return null; }
    };

    C.form = function (ctl) {
        return (ctl._formElementId && $get(ctl._formElementId)) || document.forms[0] || null;
    };

    C.findCallback = function (ctl, commandName) {
        var cbs = ctl._callbacks || [];
        for (var i = 0; i < cbs.length; i++)
            if (cbs[i].commandName === commandName || cbs[i].commandArgument === commandName) return cbs[i];
        return null;
    };

    function post(ctl, fd, message, onLoad) {
        var form = C.form(ctl), upp = ctl._updatePanelProgressId ? $find(ctl._updatePanelProgressId) : null;
        var xhr, aborted = false;
        var send = function () {
            aborted = false;
            xhr = new XMLHttpRequest();
            xhr.open('POST', form && form.action ? form.action : location.href, true);
            xhr.onreadystatechange = function () {
                if (xhr.readyState !== 4 || aborted) return;
                if (ctl._raise) ctl._raise('endWebRequest', { status: xhr.status });
                if (onLoad(xhr.status, xhr.responseText)) {
                    if (upp) upp.hideProgress();
                } else if (upp) {
                    upp.showRetry(null, send);
                }
            };
            if (ctl._raise) ctl._raise('beginWebRequest', {});
            if (upp) upp.showProgress(message, function () { aborted = true; xhr.abort(); });
            xhr.send(fd);
        };
        send();
    }

    // Runs the named callback (a commandName or commandArgument of ctl._callbacks).
    C.callback = function (ctl, commandName, fields, done) {
        var cb = C.findCallback(ctl, commandName), arg = cb ? cb.commandArgument : commandName;
        var form = C.form(ctl), uid = ctl._uniqueId, fd;
        fd = ctl._postbackAllFormData && form ? new FormData(form) : new FormData();
        fd.set('iscallback$' + uid, '1');
        fd.set('formdata$' + uid, arg);
        fd.set('iscallback$Daltevo', '1');
        for (var k in fields) if (fields.hasOwnProperty(k)) fd.set(k, fields[k] == null ? '' : fields[k]);
        post(ctl, fd, cb ? cb.message : '', function (status, text) {
            var head = arg + '$callbackdata$', i = text ? text.indexOf('$sep$', head.length) : -1;
            if (status !== 200 || text.indexOf(head) !== 0 || i < 0) return false;
            done(text.substr(i + 5));
            return true;
        });
    };

    // Posts the whole form plus the chosen files; files = [{id, input}], the event argument is the
    // JSON the server reads (one FileTransmitInfo or a list of them).
    C.upload = function (ctl, target, files, argument, message, done) {
        var form = C.form(ctl), fd = form ? new FormData(form) : new FormData();
        fd.set('__EVENTTARGET', ctl.get_element().id + '_' + target);
        fd.set('__EVENTARGUMENT', JSON.stringify(argument));
        files.forEach(function (f) { if (f.input.files && f.input.files[0]) fd.append(f.id, f.input.files[0]); });
        post(ctl, fd, message, function (status, text) {
            var r = status === 200 ? C.json(text) : null;
            if (!r) return false;
            done(r);
            return true;
        });
    };

    // Expands/collapses the nodes of a tree rendered by HTreeView; onLeaf(value, text, li) for leaf nodes.
    C.tree = function (root, onLeaf) {
        if (!root || root._daltevoTree) return;
        root._daltevoTree = true;
        C.on(root, 'click', function (e) {
            var t = e.target, li = t.closest ? t.closest('li') : null, sub, exp, span, b, sel;
            if (!li || !root.contains(li)) return;
            for (var i = 0; i < li.children.length; i++) {
                if (li.children[i].tagName === 'UL') sub = li.children[i];
                if (li.children[i].tagName === 'B') exp = li.children[i];
            }
            span = t.closest('span.clickablenonlink, span.nonlink');
            if (sub && (t === exp || (span && span.className === 'clickablenonlink'))) {
                var hide = !/\bnodehide\b/.test(sub.className);
                sub.className = hide ? 'nodehide' : '';
                sub.style.display = hide ? 'none' : '';
                if (exp) exp.className = hide ? 'nodeexpand' : 'nodecollapse';
                e.preventDefault();
                return;
            }
            if (span) {
                sel = root.querySelectorAll('li.nodeselected');
                for (i = 0; i < sel.length; i++) sel[i].className = sel[i].className.replace(/\s*nodeselected/, '');
                li.className += ' nodeselected';
                b = span.querySelector('b');
                if (onLeaf) onLeaf(b ? b.textContent : '', span.firstChild ? span.firstChild.textContent : '', li);
            }
        });
    };

    // Wires every HTreeView output found under parent (div.treeview / div.htreeview).
    C.initTrees = function (parent, onLeaf) {
        var list = (parent || document).querySelectorAll('div.treeview, div.htreeview');
        for (var i = 0; i < list.length; i++) C.tree(list[i], onLeaf);
    };

    // Absolute URL of a relative one, seen from the current page.
    C.absolute = function (url) {
        var a = document.createElement('a');
        a.href = url;
        return a.href;
    };
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
