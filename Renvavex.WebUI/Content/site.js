// Posts forms marked data-ajax="<result element id>" and shows the JSON answer:
// a table of its list/data rows, or its message. A form with data-load="<url>" is filled from that URL
// when the page is opened with ?primaryKey=<id>: each field with the answer's value of its name (or of its data-key).
document.addEventListener('submit', function (e) {
    var form = e.target;
    if (!form.hasAttribute('data-ajax')) return;
    e.preventDefault();
    fetch(form.getAttribute('action') || location.pathname, { method: 'POST', credentials: 'same-origin', body: new URLSearchParams(new FormData(form)) })
        .then(function (r) { return r.text(); })
        .then(function (text) { show(document.getElementById(form.getAttribute('data-ajax')), text); });
});

function show(out, text) {
    var json;
    try { json = JSON.parse(text); } catch (x) { out.textContent = text; return; }
    var rows = json.list || json.data;
    if (!Array.isArray(rows)) { out.textContent = json.message || json.msg || text; return; }
    var cols = rows.length ? Object.keys(rows[0]) : [];
    var html = '<p>' + (json.count != null ? json.count : rows.length) + '</p><table border="1"><tr>' + cols.map(function (c) { return '<th>' + c + '</th>'; }).join('') + '</tr>';
    rows.forEach(function (row) { html += '<tr>' + cols.map(function (c) { return '<td>' + (row[c] == null ? '' : String(row[c]).replace(/</g, '&lt;')) + '</td>'; }).join('') + '</tr>'; });
    out.innerHTML = html + '</table>';
}

document.addEventListener('DOMContentLoaded', function () {
    var key = new URLSearchParams(location.search).get('primaryKey');
    document.querySelectorAll('form[data-load]').forEach(function (form) {
        if (!key) return;
        fetch(form.getAttribute('data-load'), { method: 'POST', credentials: 'same-origin', body: new URLSearchParams({ primaryKey: key }) })
            .then(function (r) { return r.json(); })
            .then(function (data) { Array.prototype.forEach.call(form.elements, function (e) { var k = e.getAttribute('data-key') || e.name; if (data && k in data) e.value = data[k] == null ? '' : data[k]; }); });
    });
});
