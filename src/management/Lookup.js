// The edit form's look-ups: matches from Lookup.ashx listed under a box; choosing one fills the box and its hidden fields.
var lookupHidden = { Searchdpid: ['hdnotherddpid'], Searchsettlementto: ['hiddensettleto'], Searchcmbpid: ['hdnbplistcode', 'hdnCMID', 'hdnCHID'] };
var lookupAll = ['hdnotherddpid', 'hiddensettleto', 'hdnbplistcode', 'hdnCMID', 'hdnCHID'];

function lookupField(id) { // by name: the field's own, or ending in $id inside the edit form
    var f = document.getElementsByTagName('input');
    for (var i = 0; i < f.length; i++) if (f[i].name == id || f[i].name.slice(-id.length - 1) == '$' + id) return f[i];
    return { value: '' };
}

function lookupList() {
    var l = document.getElementById('lookupList');
    if (!l) {
        l = document.createElement('div');
        l.id = 'lookupList';
        l.style.cssText = 'position:absolute;display:none;background:#fff;border:1px solid #888;z-index:99;cursor:pointer';
        document.body.appendChild(l);
    }
    return l;
}

function lookup(box, kind, e) {
    var k = e.keyCode, l = lookupList(), h = lookupHidden[kind] || [];
    if (k == 9 || k == 13 || (k >= 16 && k <= 20) || (k >= 33 && k <= 40)) return;
    if (!box.lookupBlur) { box.lookupBlur = 1; box.addEventListener('blur', function () { l.style.display = 'none'; }); }
    for (var i = 0; i < h.length; i++) lookupField(h[i]).value = ''; // typing replaces an earlier choice
    box.lookupChosen = false;
    l.style.display = 'none';
    var q = box.value, x = new XMLHttpRequest();
    if (q.length < 2) return;
    x.open('GET', 'Lookup.ashx?kind=' + kind + '&q=' + encodeURIComponent(q));
    x.onload = function () {
        var lines = x.responseText.split('\n'), r = box.getBoundingClientRect();
        if (box.value != q) return;
        l.innerHTML = '';
        for (var i = 0; i < lines.length; i++) if (lines[i]) {
            var d = document.createElement('div'), f = lines[i].split('|');
            d.textContent = f[1];
            d.onmousedown = (function (f) { return function (ev) {
                ev.preventDefault();
                box.value = f[0];
                for (var j = 0; j < h.length; j++) lookupField(h[j]).value = f[j + 2] || '';
                box.lookupChosen = true;
                l.style.display = 'none';
            }; })(f);
            l.appendChild(d);
        }
        l.style.left = (r.left + window.pageXOffset) + 'px';
        l.style.top = (r.bottom + window.pageYOffset) + 'px';
        l.style.display = l.firstChild ? 'block' : 'none';
    };
    x.send();
}

function CallAjaxSettlementfrm(box, kind, e) { lookup(box, kind, e); }
function CallAjaxdpid(box, kind, e) { lookup(box, kind, e); }
function CallAjaxclient(box, kind, e) { lookup(box, kind, e); }
function CallAjaxcmbpid(box, kind, e) { lookup(box, kind, e); }
function CallAjaxSettlementto(box, kind, e) { lookup(box, kind, e); }
function CallAjaxisin(box, kind, e) { lookup(box, kind, e); }

// Leaving the CM BP box after a choice refills "market type to" for the chosen CM's CC or exchange id.
function CallAjaxMarkettodata(box, kind, e) {
    var code = lookupField('hdnbplistcode').value;
    if (!box.lookupChosen || !code) return;
    // the exchange box, when the code has the signed-in depository's form (CC id or exchange id): the page rebuilds the list from it
    if ((lookupField('hdnDPSessionValue').value == 'NSDL') == (code.length == 8)) lookupField('txtExchange').value = code;
    ComboMarketTypeTo.PerformCallback(code + '~KeyVal');
    box.lookupChosen = false;
}

// The hidden fields post back with the page: keep them only while the same row stays in the edit form.
window.addEventListener('load', function () {
    var row = lookupField('txtid').value;
    if (sessionStorage.lookupRow != row) for (var i = 0; i < lookupAll.length; i++) lookupField(lookupAll[i]).value = '';
    sessionStorage.lookupRow = row;
});
