// Example service for the in-process service bus: a small store of JSON notes, served at
// whatever uri the host starts it on. The host gives it ServiceBus, setImmediate and log.
var notes = {};

function reply(code, data) {
    return JSON.stringify({ code: code, content: { status: code < 400 ? "ok" : "failed", data: data } });
}

function noteName(resource) {
    return String(resource).replace(/^\//, "");
}

var ServiceBusRequestHandler = {
    startEndPoint: function (uri, config) {
        log("notes service started at " + uri);
    },
    syncGET: function (headers, resource) {
        var name = noteName(resource);
        if (name === "fail") {
            throw new Error("the notes service was asked to fail");
        }
        if (name === "") {
            return reply(200, Object.keys(notes));
        }
        return name in notes ? reply(200, notes[name]) : reply(404, "no note " + name);
    },
    syncPOST: function (headers, resource, content) {
        notes[noteName(resource)] = JSON.parse(content);
        return reply(201, noteName(resource));
    },
    syncPUT: function (headers, resource, content) {
        var name = noteName(resource);
        if (!(name in notes)) {
            return reply(404, "no note " + name);
        }
        notes[name] = JSON.parse(content);
        return reply(200, name);
    },
    syncDELETE: function (headers, resource) {
        var name = noteName(resource);
        if (!(name in notes)) {
            return reply(404, "no note " + name);
        }
        delete notes[name];
        return reply(200, name);
    },
    // The async verbs work out the answer at once (a failure goes back to the host) and send it later.
    asyncGET: function (headers, resource, responseHandlerId) {
        answerLater(responseHandlerId, this.syncGET(headers, resource));
    },
    asyncPOST: function (headers, resource, content, responseHandlerId) {
        answerLater(responseHandlerId, this.syncPOST(headers, resource, content));
    },
    asyncPUT: function (headers, resource, content, responseHandlerId) {
        answerLater(responseHandlerId, this.syncPUT(headers, resource, content));
    },
    asyncDELETE: function (headers, resource, responseHandlerId) {
        answerLater(responseHandlerId, this.syncDELETE(headers, resource));
    }
};

function answerLater(responseHandlerId, answer) {
    setImmediate(function (id, text) { ServiceBus.InvokeResponseHandler(id, text); }, responseHandlerId, answer);
}
