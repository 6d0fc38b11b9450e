// Part of the stand-in for Android.Webkit, written for this project: injected first into the shown
// page. Makes window[name] for each object given to AddJavascriptInterface (a call is a synchronous
// POST, as an Android interface call blocks the page's script), runs the scripts that the app
// evaluates once the page has loaded, and shows the app's dialogs and side menu.
(function () {
    'use strict';
    var device = window.__device;
    var ran = 0;
    var seen = -1;
    var layer = null;
    var layerKey = '';
    var menuButton = null;

    function post(path, body) {
        var request = new XMLHttpRequest();
        request.open('POST', path, false);
        request.send(body);
        if (request.status === 409) {
            location.reload();
        }
        if (request.status >= 500) {
            throw new Error(request.responseText);
        }
        return request.status === 200 ? request.responseText : undefined;
    }

    Object.keys(device.interfaces).forEach(function (name) {
        var obj = {};
        device.interfaces[name].forEach(function (method) {
            obj[method] = function (arg) {
                var path = '/_device/call?doc=' + device.doc + '&name=' + encodeURIComponent(name) +
                    '&method=' + encodeURIComponent(method);
                return arg === undefined || arg === null ? post(path + '&null=1', '') : post(path, String(arg));
            };
        });
        window[name] = obj;
    });

    function element(tag, css, text) {
        var e = document.createElement(tag);
        e.style.cssText = css;
        if (text) {
            e.textContent = text;
        }
        return e;
    }

    function button(text, enabled, onclick) {
        var b = element('button', 'display:block;width:100%;margin-top:8px;padding:10px;font-size:16px', text);
        b.disabled = !enabled;
        b.onclick = function (event) {
            event.stopPropagation();
            onclick();
        };
        return b;
    }

    function showLayer(key, build) {
        if (key === layerKey) {
            return;
        }
        if (layer) {
            layer.remove();
            layer = null;
        }
        layerKey = key;
        if (build) {
            layer = element('div', 'position:fixed;left:0;top:0;right:0;bottom:0;z-index:2147483646;' +
                'background:rgba(0,0,0,.5);display:flex;align-items:center;justify-content:center;font-family:sans-serif');
            var box = element('div', 'background:#fff;color:#000;padding:16px;border-radius:4px;min-width:240px;max-width:80%;max-height:90%;overflow:auto');
            build(box);
            layer.appendChild(box);
            document.body.appendChild(layer);
        }
    }

    function showDialog(dialog) {
        showLayer(JSON.stringify(dialog), function (box) {
            box.className = 'device-dialog';
            if (dialog.title) {
                box.appendChild(element('h3', 'margin:0 0 8px', dialog.title));
            }
            if (dialog.message) {
                box.appendChild(element('p', 'white-space:pre-wrap', dialog.message));
            }
            dialog.buttons.forEach(function (text) {
                box.appendChild(button(text, true, function () {
                    post('/_device/dialog?id=' + dialog.id, text);
                }));
            });
        });
    }

    function showMenu(menu) {
        showLayer(JSON.stringify(menu), function (box) {
            box.className = 'device-menu';
            menu.items.forEach(function (item, index) {
                box.appendChild(button(item.title, item.enabled, function () {
                    post('/_device/menu', String(index));
                }));
            });
            layer.onclick = function () {
                post('/_device/menu', 'close');
            };
        });
    }

    function render(state) {
        if (state.dialog) {
            showDialog(state.dialog);
        } else if (state.menu && state.menu.open) {
            showMenu(state.menu);
        } else {
            showLayer('', null);
        }
        if (state.menu && !menuButton) {
            menuButton = element('button', 'position:fixed;left:4px;top:4px;z-index:2147483645;width:40px;height:40px;' +
                'font-size:22px;opacity:.8', '\u2630');
            menuButton.className = 'device-menu-button';
            menuButton.onclick = function () {
                post('/_device/menu', 'open');
            };
            document.body.appendChild(menuButton);
        } else if (!state.menu && menuButton) {
            menuButton.remove();
            menuButton = null;
        }
    }

    function poll() {
        fetch('/_device/poll?doc=' + device.doc + '&from=' + ran + '&seen=' + seen, { cache: 'no-store' })
            .then(function (response) {
                return response.json();
            })
            .then(function (state) {
                if (state.doc !== device.doc) {
                    location.reload();
                    return;
                }
                seen = state.version;
                state.scripts.forEach(function (script) {
                    ran++;
                    try {
                        (0, eval)(script);
                    } catch (e) {
                        console.error(e);
                    }
                });
                render(state);
                poll();
            }, function () {
                setTimeout(poll, 1000);
            });
    }

    if (document.readyState === 'complete') {
        poll();
    } else {
        window.addEventListener('load', poll);
    }
})();
