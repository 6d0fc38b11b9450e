// Shared by every page: sends a message to the page's C# callback through the bridge that the
// app injects when the page has loaded (invokeCSharpAction).
function send(message) {
    invokeCSharpAction(JSON.stringify(message));
}

function LogEvent(text) {
    send({ action: 'LogEvent', text: text });
}
