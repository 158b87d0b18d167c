// Client script of the generator page: edited controls are queued and sent in hfPostBackData.
var widthIloscSzczegowowyBudzet = 40;
var toSend = {};

function $(id) { return document.getElementById(id); }

function controlValue(c) {
    // a schedule period's box stores checked / unchecked, any other box T / N
    if (c.type == 'checkbox') return c.value == 'checked' ? (c.checked ? 'checked' : 'unchecked') : (c.checked ? 'T' : 'N');
    if (c.type == 'radio') return c.checked ? c.value : null;
    return c.value;
}

function RegisterToSend(c) {
    var v = controlValue(c);
    if (v != null) toSend[c.name || c.id] = v;
}

// Puts the queued values in hfPostBackData alone: their controls are disabled, so not posted twice.
function packToSend() {
    var parts = [];
    for (var k in toSend) {
        parts.push(encodeURIComponent(k) + '=' + encodeURIComponent(toSend[k]));
        var named = document.getElementsByName(k);
        for (var i = 0; i < named.length; i++) named[i].disabled = true;
    }
    $('hfPostBackData').value = parts.join('&');
}

function doPost() {
    packToSend();
    __doPostBack('txtAdd', '');
}

// After each page load: the check's result in the info window, the focus on the first error's control.
function showInfoWin() {
    var list = $('hfErrorList').value, html = '';
    if ($('hfBladObjekt').value == 'OK') html = 'Wniosek nie zawiera błędów. Suma kontrolna: ' + $('hfSumaKontrolna').value;
    else if (list != '' && list != 'OK') html = 'Błędy we wniosku:<br/>' + list + '<br/>' + $('hfBlad').value;
    $('infoWin').innerHTML = html;
    $('infoWin').style.display = html == '' ? 'none' : '';
    setFocus($('hfBladObjekt').value);
}
window.addEventListener('load', showInfoWin);

// Calls an engine method marked ClientVisibleMethod, once the posted values are set; the document is its first argument.
function InvokeMethod(name) {
    var args = '';
    for (var i = 1; i < arguments.length; i++) args += arguments[i] + '#';
    toSend['@' + name] = args;
}

function setFocus(id) { var c = $(id); if (c) c.focus(); }

function selectOnChange(sel, statusId) {
    var s = $(statusId);
    if (s && sel.selectedIndex >= 0) s.innerHTML = sel.options[sel.selectedIndex].title;
}

function decimalTest(c) { c.value = c.value.replace(/[^0-9,. -]/g, ''); }

function changeSizeW(c, minWidth) { c.style.width = Math.max(minWidth, c.value.length * 7) + 'px'; }

function OnEnter(e) {
    if ((e.keyCode || e.which) == 13) { doPost(); return false; }
    return true;
}

function checkBoxOnChange(c) { var h = $(c.id.replace(/Check$/, '')); if (h) h.value = c.checked ? 'T' : 'N'; RegisterToSend(h || c); }

function JavaScriptCallBackHelp(result, context) {
    var h = $('contextHelp');
    if (h) h.innerHTML = result.indexOf('pomoc#') == 0 ? result.substring(6) : '';
}
