// Stand-in for the interview flow script (FlowJo) that the flow controller runs in V8: a global EMC
// that keeps the flow definition and the data model, moves from view to view on the actions the
// definition names, and validates, formats, resolves and evaluates on that data. Every call
// answers with a JSON string {"status": "success"|"error", "message", "data"}.
//
// A flow definition: {"id", "start": viewId, "data": {...}, "dataTypes": {binding: type},
//   "dataRules": {binding: {"rule": expression over the stored value as "value", "message"}},
//   "views": {viewId: {"groupInfo": {...}, "actions": {name: action}}}}
// An action: {"goto": viewId} | {"back": true} | {"end": outcome} | {"jump": screenId, "outcome"}
//   | {"external": true} (the host syncs the data, then sends the action "true" or "false")
//   with optional "branches": [{"if": expression, "goto"|"end"|"jump": ...}]; actions other than
//   back validate the view when asked to.
// Bindings are paths into the data: "filer.name", "dependents[1].age"; "dependents[].age" names the
// type (or rule) of every item. Types: string, money, number, date, ssn, boolean. A value that breaks its
// type or its rule is refused with the message.
var EMC = (function () {
    var flow = null;
    var data = {};
    var currentModel = null;
    var viewId = null;
    var history = [];
    var listeners = {};
    var trace = function () { };
    var lastTexts = null;

    function reply(status, message, payload) {
        var r = { status: status };
        if (message !== undefined && message !== null) { r.message = message; }
        if (payload !== undefined) { r.data = payload; }
        return JSON.stringify(r);
    }
    function ok(payload) { return reply("success", null, payload); }
    function fail(message, payload) { trace("error: " + message); return reply("error", message, payload); }
    function publish(event, message) {
        (listeners[event] || []).forEach(function (fn) { fn(message); });
    }
    function guarded(fn) {
        return function () {
            try { return fn.apply(null, arguments); }
            catch (e) { return fail(String(e && e.message ? e.message : e)); }
        };
    }

    // Paths: "a.b[2].c" -> ["a", "b", 2, "c"].
    function parsePath(binding) {
        var parts = [];
        String(binding).split(".").forEach(function (segment) {
            var m = /^([^\[]*)((\[\d+\])*)$/.exec(segment);
            if (!m) { throw new Error("Bad binding " + binding); }
            if (m[1]) { parts.push(m[1]); }
            (m[2].match(/\[\d+\]/g) || []).forEach(function (ix) { parts.push(parseInt(ix.slice(1, -1), 10)); });
        });
        return parts;
    }
    function scopes() { return currentModel ? [currentModel, data] : [data]; }
    function lookup(root, parts) {
        var node = root;
        for (var i = 0; i < parts.length; i++) {
            if (node === null || node === undefined) { return undefined; }
            node = node[parts[i]];
        }
        return node;
    }
    function getValue(binding) {
        var parts = parsePath(binding), s = scopes();
        for (var i = 0; i < s.length; i++) {
            var v = lookup(s[i], parts);
            if (v !== undefined) { return v; }
        }
        return undefined;
    }
    function setValue(binding, value) {
        var parts = parsePath(binding);
        var node = currentModel && lookup(currentModel, [parts[0]]) !== undefined ? currentModel : data;
        for (var i = 0; i < parts.length - 1; i++) {
            if (node[parts[i]] === undefined || node[parts[i]] === null) {
                node[parts[i]] = typeof parts[i + 1] === "number" ? [] : {};
            }
            node = node[parts[i]];
            if (Array.isArray(node) && typeof parts[i + 1] === "number" && node[parts[i + 1]] === undefined && i + 1 < parts.length - 1) {
                node[parts[i + 1]] = { uuid: newUuid() };
            }
        }
        node[parts[parts.length - 1]] = value;
    }
    var uuidCount = 0;
    // The next id past those in the data (answers read back keep the ids they were given).
    function newUuid() {
        walk(data, function (n) { var m = /^m-(\d+)$/.exec(n.uuid); if (m) { uuidCount = Math.max(uuidCount, +m[1]); } });
        uuidCount++;
        return "m-" + uuidCount;
    }
    function stampModels(node) {
        if (Array.isArray(node)) {
            node.forEach(function (item) {
                if (item && typeof item === "object" && !Array.isArray(item) && !item.uuid) { item.uuid = newUuid(); }
                stampModels(item);
            });
        } else if (node && typeof node === "object") {
            Object.keys(node).forEach(function (k) { stampModels(node[k]); });
        }
    }
    function findModel(node, guid) {
        if (node && typeof node === "object") {
            if (node.uuid === guid) { return node; }
            var keys = Object.keys(node);
            for (var i = 0; i < keys.length; i++) {
                var found = findModel(node[keys[i]], guid);
                if (found) { return found; }
            }
        }
        return null;
    }

    // The entry of a map by binding ("dependents[1].age") or by the binding of every item ("dependents[].age").
    function byBinding(map, binding) {
        map = map || {};
        return map[binding] || map[String(binding).replace(/\[\d+\]/g, "[]")];
    }
    function dataType(binding) {
        return byBinding(flow && flow.dataTypes, binding) || "string";
    }
    var validators = {
        money: function (v) { return /^-?\$?[\d,]*\.?\d*$/.test(v) && /\d/.test(v) ? null : "Enter an amount"; },
        number: function (v) { return /^-?\d+(\.\d+)?$/.test(v) ? null : "Enter a number"; },
        date: function (v) { return parseDate(v) ? null : "Enter a date as MM/DD/YYYY"; },
        ssn: function (v) { return /^\d{3}-?\d{2}-?\d{4}$/.test(v) ? null : "Enter a 9-digit number"; },
        boolean: function (v) { return /^(true|false)$/i.test(v) ? null : "Answer yes or no"; },
        string: function () { return null; }
    };
    function validate(binding, value) {
        if (value === null || value === undefined || value === "") { return null; }
        var type = dataType(binding);
        var error = (validators[type] || validators.string)(String(value));
        var rule = byBinding(flow && flow.dataRules, binding);
        return error || (rule && !evaluate(rule.rule, { value: store(type, value) }) ? rule.message : null);
    }
    function parseDate(v) {
        var m = /^(\d{1,2})\/(\d{1,2})\/(\d{4})$/.exec(v) || /^(\d{4})-(\d{2})-(\d{2})$/.exec(v);
        if (!m) { return null; }
        var y, mo, d;
        if (m[1].length === 4) { y = +m[1]; mo = +m[2]; d = +m[3]; } else { mo = +m[1]; d = +m[2]; y = +m[3]; }
        var dt = new Date(y, mo - 1, d);
        return dt.getFullYear() === y && dt.getMonth() === mo - 1 && dt.getDate() === d ? { y: y, m: mo, d: d } : null;
    }
    function pad(n, w) { n = String(n); while (n.length < w) { n = "0" + n; } return n; }
    function format(type, value) {
        if (value === null || value === undefined || value === "") { return ""; }
        var s = String(value);
        switch (type) {
            case "money":
                var n = Math.round(parseFloat(s.replace(/[$,]/g, "")));
                if (isNaN(n)) { return s; }
                return (n < 0 ? "-" : "") + String(Math.abs(n)).replace(/\B(?=(\d{3})+(?!\d))/g, ",");
            case "date": var d = parseDate(s); return d ? pad(d.m, 2) + "/" + pad(d.d, 2) + "/" + d.y : s;
            case "ssn": var ds = s.replace(/\D/g, ""); return ds.length === 9 ? ds.slice(0, 3) + "-" + ds.slice(3, 5) + "-" + ds.slice(5) : s;
            case "boolean": return /^true$/i.test(s) ? "Yes" : "No";
            default: return s;
        }
    }
    // Stored form of a typed value: amounts and numbers as numbers, dates as YYYY-MM-DD.
    function store(type, value) {
        if (value === null || value === undefined || value === "") { return null; }
        var s = String(value);
        switch (type) {
            case "money": case "number": return parseFloat(s.replace(/[$,]/g, ""));
            case "date": var d = parseDate(s); return d.y + "-" + pad(d.m, 2) + "-" + pad(d.d, 2);
            case "ssn": return s.replace(/\D/g, "");
            case "boolean": return /^true$/i.test(s);
            default: return s;
        }
    }

    // Expressions are JavaScript over the data (the values given first, then the current model's fields).
    function evaluate(expression, values) {
        var env = {};
        Object.keys(data).forEach(function (k) { env[k] = data[k]; });
        if (currentModel) { Object.keys(currentModel).forEach(function (k) { env[k] = currentModel[k]; }); }
        Object.keys(values || {}).forEach(function (k) { env[k] = values[k]; });
        var names = Object.keys(env).filter(function (k) { return /^[A-Za-z_$][\w$]*$/.test(k); });
        var fn = Function.apply(null, names.concat(["return (" + expression + ");"]));
        return fn.apply(null, names.map(function (k) { return env[k]; }));
    }
    function resolve(text) {
        return String(text).replace(/\$\{([^}]+)\}/g, function (all, binding) {
            binding = binding.trim();
            return format(dataType(binding), getValue(binding));
        });
    }

    function walk(node, visit) {
        if (Array.isArray(node)) { node.forEach(function (n) { walk(n, visit); }); }
        else if (node && typeof node === "object") {
            visit(node);
            Object.keys(node).forEach(function (k) { walk(node[k], visit); });
        }
    }
    function currentView() { return flow.views[viewId]; }
    function applicability() {
        var map = {};
        if (flow && viewId) {
            walk(currentView().groupInfo, function (n) {
                if (n.id && typeof n.applicability === "string" && n.applicability) {
                    map[n.id] = !!evaluate(n.applicability);
                }
            });
        }
        return map;
    }
    function invalidEntries() {
        var errors = [];
        walk(currentView().groupInfo, function (n) {
            if (n.binding && typeof n.type === "string") {
                var v = getValue(n.binding);
                var shown = !(n.id && typeof n.applicability === "string" && n.applicability) || evaluate(n.applicability);
                if (shown && n.required && (v === undefined || v === null || v === "")) {
                    errors.push({ binding: n.binding, ref: n.id, message: "This entry is required" });
                }
            }
        });
        ((currentView().validations) || []).forEach(function (rule) {
            if (!evaluate(rule.rule)) { errors.push({ binding: rule.binding, ref: rule.binding, message: rule.message }); }
        });
        return errors;
    }
    // The view's texts that show data ("${...}"), by asset id: {id: {"value": resolved text}}.
    function resolvedTexts() {
        var map = {};
        walk(flow && viewId ? currentView().groupInfo : null, function (n) {
            if (n.id && typeof n.value === "string" && n.value.indexOf("${") >= 0) { map[n.id] = { value: resolve(n.value) }; }
        });
        return JSON.stringify(map);
    }
    function viewReply() {
        lastTexts = resolvedTexts();
        var groupInfo = JSON.parse(JSON.stringify(currentView().groupInfo));
        walk(groupInfo, function (n) {
            if (n.type === "summary" && n.binding) {
                n.modelUUIDs = (getValue(n.binding) || []).map(function (item) { return item.uuid; });
            }
        });
        return ok({ type: "VIEW", groupInfo: groupInfo });
    }
    function target(step) {
        if (step.goto) {
            if (!flow.views[step.goto]) { return fail("Unknown view " + step.goto); }
            history.push(viewId);
            viewId = step.goto;
            currentModel = null;
            return viewReply();
        }
        if (step.external) { return ok({ type: "EXTERNAL" }); }
        if (step.end) { return ok({ type: "END", outcome: step.end }); }
        if (step.jump) { return ok({ type: "JUMP", screenID: step.jump, outcome: step.outcome || "" }); }
        return fail("Action leads nowhere");
    }

    return {
        setTraceCallback: function (fn) { trace = fn; return ok(); },
        subscribe: function (event, fn) { (listeners[event] = listeners[event] || []).push(fn); return ok(); },
        convertToString: function (obj) { return typeof obj === "string" ? obj : JSON.stringify(obj); },
        setFlowDefinition: guarded(function (json) {
            var definition = JSON.parse(json);
            if (!definition.views || !definition.start || !definition.views[definition.start]) {
                return fail("Flow definition has no start view");
            }
            flow = definition;
            data = definition.data || {};
            stampModels(data);
            currentModel = null;
            viewId = null;
            history = [];
            return ok({ id: definition.id });
        }),
        startFlow: guarded(function () {
            if (!flow) { return fail("No flow definition"); }
            viewId = flow.start;
            history = [];
            currentModel = null;
            return viewReply();
        }),
        validateView: guarded(function (action) {
            if (!flow || !viewId) { return fail("No flow started"); }
            var step = currentView().actions[action];
            if (!step || step.back) { return ok(); }
            var errors = invalidEntries();
            return errors.length ? fail("Page contains invalid entries", errors) : ok();
        }),
        doNext: guarded(function (action, validateFirst) {
            if (!flow || !viewId) { return fail("No flow started"); }
            var step = currentView().actions[action];
            if (!step) { return fail("Unknown action " + action); }
            if (step.back) {
                if (!history.length) { return fail("No previous response in stack"); }
                viewId = history.pop();
                currentModel = null;
                return viewReply();
            }
            if (validateFirst) {
                var errors = invalidEntries();
                if (errors.length) { return fail("Page contains invalid entries", errors); }
            }
            var branches = step.branches || [];
            for (var i = 0; i < branches.length; i++) {
                if (evaluate(branches[i]["if"])) { return target(branches[i]); }
            }
            return target(step);
        }),
        getDataVal: guarded(function (binding) {
            var v = getValue(binding);
            return ok({ value: v === undefined ? null : v });
        }),
        setDataVal: guarded(function (binding, value) {
            var type = dataType(binding);
            var error = validate(binding, value);
            if (error) { return fail(error); }
            setValue(binding, store(type, value));
            // Texts the new value changes go to the screen as {"data": "<the texts by id as JSON>"}.
            var texts = resolvedTexts();
            if (texts !== lastTexts) {
                publish("uiUpdates", { data: texts });
            }
            lastTexts = texts;
            return ok({ value: format(type, getValue(binding)), applicability: applicability() });
        }),
        setData: guarded(function (json) {
            var incoming = typeof json === "string" && json ? JSON.parse(json) : {};
            var values = incoming.data || incoming;
            Object.keys(values).forEach(function (k) { data[k] = values[k]; });
            stampModels(data);
            return ok(data);
        }),
        // Formats as typed, a part-typed value too (it is checked when set): {"value": text}.
        formatDataVal: guarded(function (binding, value) { return ok({ value: format(dataType(binding), value) }); }),
        formatRawVal: guarded(function (type, value) { return ok({ value: format(type, value) }); }),
        getSerializedDataModels: guarded(function () { return ok(data); }),
        setCurrentModel: guarded(function (guid) {
            if (guid === "root") { currentModel = null; return ok(); }
            var model = findModel(data, guid);
            if (!model) { return fail("Unknown model " + guid); }
            currentModel = model;
            return ok();
        }),
        resolve: guarded(function (expression) { return ok(resolve(expression)); }),
        validateDataVal: guarded(function (binding, value) {
            var error = validate(binding, value);
            return error ? fail(error) : ok();
        }),
        getDataType: guarded(function (binding) { return ok({ type: dataType(binding) }); }),
        splice: guarded(function (collectionRef, index) {
            var list = getValue(collectionRef);
            if (!Array.isArray(list)) { return fail("No collection " + collectionRef); }
            if (index < 0 || index >= list.length) { return fail("No row " + index + " in " + collectionRef); }
            list.splice(index, 1);
            return ok({ count: list.length });
        }),
        getApplicability: guarded(function () { return ok(applicability()); }),
        getVersion: function () { return ok("stand-in 1.0"); },
        evaluate: guarded(function (expression) {
            var result = evaluate(expression);
            return ok(result === undefined || result === null ? "" : String(result));
        })
    };
})();
