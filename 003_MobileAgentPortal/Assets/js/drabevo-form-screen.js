// Shared by the application screens: shows a screen's questions as a form and sends the
// answers under the keys that the C# maps back onto the policy ("name$id").
// A question is { key, text, type, required, value, options: [{ value, text }] }; rows of
// the page data that share a key are one question whose rows give its options.
function toQuestions(rows, key, text, optionValue, optionText) {
    var questions = [];
    var byKey = {};
    rows.forEach(function (row) {
        if (row.isVisible === false) {
            return;
        }
        var k = key(row);
        var q = byKey[k];
        if (!q) {
            q = byKey[k] = {
                key: k, text: text(row), type: (row.control_type || 'textbox').toLowerCase(),
                required: !!(row.question_is_required || row.hq_required || row.auth_question_required || row.disc_question_required ||
                    row.replacement_question_required || row.question_required),
                value: row.xml_response || '', options: []
            };
            questions.push(q);
        }
        if (optionValue && row[optionValue]) {
            q.options.push({ value: row[optionValue], text: row[optionText] || row[optionValue] });
        }
    });
    return questions;
}

function showQuestions(container, questions, states) {
    var form = $('<form id="screenForm" onsubmit="return false"></form>');
    questions.forEach(function (q) {
        var row = $('<div class="question"></div>').appendTo(form);
        var input;
        if (q.type === 'label') {
            row.append($('<p></p>').html(q.text));
            return;
        }
        if (q.type === 'checkbox') {
            input = $('<input type="checkbox">').val(q.options.length ? q.options[0].value : 'Y').prop('checked', q.value !== '');
            row.append($('<label></label>').append(input).append(' ' + q.text));
        } else {
            row.append($('<label></label>').attr('for', q.key).html(q.text));
            if (q.type === 'select' || q.type === 'state' || q.type === 'radio') {
                input = $('<select></select>').append('<option value=""></option>');
                (q.type === 'state' ? states.map(function (s) { return { value: s.state_cd, text: s.state_descr }; }) : q.options)
                    .forEach(function (o) { input.append($('<option></option>').val(o.value).text(o.text)); });
            } else {
                input = $('<input>').attr('type', q.type.indexOf('calendar') === 0 || q.type === 'date' ? 'date' : 'text');
            }
            input.val(input.attr('type') === 'date' ? dateValue(q.value) : q.value);
            row.append(input);
        }
        input.attr({ id: q.key, name: q.key }).prop('required', q.required);
    });
    $(container).empty().append(form);
}

// A saved date as a date field takes it: yyyy-mm-dd.
function dateValue(value) {
    var date = new Date(value);
    if (!value || isNaN(date)) {
        return value;
    }
    function two(n) { return (n < 10 ? '0' : '') + n; }
    return date.getFullYear() + '-' + two(date.getMonth() + 1) + '-' + two(date.getDate());
}

// The answers of the form, or null when the browser refuses the form (a required field left
// empty, as the questions and the injected validation say).
function screenAnswers(extra) {
    var form = document.getElementById('screenForm');
    if (!form.reportValidity()) {
        return null;
    }
    var answers = $.extend({}, extra);
    $(form).find('input, select').each(function () {
        answers[this.name] = this.type === 'checkbox' ? (this.checked ? this.value : '') : $(this).val();
    });
    return answers;
}

function sendAnswers(extra) {
    var answers = screenAnswers(extra);
    if (answers) {
        send(answers);
    }
}
