// Shared by every page: sends a message to the page's C# callback through the bridge that the
// app injects when the page has loaded (invokeCSharpAction).
function send(message) {
    invokeCSharpAction(JSON.stringify(message));
}

function LogEvent(text) {
    send({ action: 'LogEvent', text: text });
}

// The Confirmation and quote pages' rows (question_text): each is a line of its own, save the rows
// from one holding '<table' to one holding '</table>', which are pieces of one table.
function RowLines(rows) {
    var lines = [], table = null;
    $.each(rows, function (i, r) {
        if (table === null && r.question_text.indexOf('<table') < 0) {
            lines.push($('<div>').html(r.question_text));
            return;
        }
        table = (table || '') + r.question_text;
        if (r.question_text.indexOf('</table>') >= 0) {
            lines.push($('<div>').html(table));
            table = null;
        }
    });
    return table === null ? lines : lines.concat($('<div>').html(table));
}
