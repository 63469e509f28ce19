"""Stand-in for the two outside messaging services the service calls, which can't be had here:
the SMS gateway (an OAuth client-credentials token, a provisioned sender number, sending an SMS)
and the push service (sending a notification to a device token). It does their part for real on
127.0.0.1: it issues tokens with an expiry and refuses requests without a live one, makes the ids it
answers with, and appends every message it accepts to a record file, one JSON object a line
(kind, to, from, text, title, at).

    python3 stubs/messaging.py PORT RECORD_FILE
"""
import json
import secrets
import sys
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

TOKEN_SECONDS = 3600
tokens = {}    # access token -> expiry (epoch seconds)
numbers = {}   # access token -> the sender number provisioned for it


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        routes = {"/v2/oauth/token": self.token, "/v2/messages/provisioning/subscriptions": self.provision,
                  "/v2/messages/sms": self.sms, "/fcm/send": self.push}
        route = routes.get(urllib.parse.urlparse(self.path).path)
        if route is None:
            return self.answer(404, {"error": "not found"})
        route(body)

    def token(self, body):
        form = dict(urllib.parse.parse_qsl(body))
        if form.get("grant_type") != "client_credentials" or not form.get("client_id") or not form.get("client_secret"):
            return self.answer(400, {"error": "invalid_request"})
        token = secrets.token_hex(16)
        tokens[token] = time.time() + TOKEN_SECONDS
        self.answer(200, {"access_token": token, "token_type": "Bearer", "expires_in": str(TOKEN_SECONDS)})

    def bearer(self):
        auth = self.headers.get("Authorization", "")
        token = auth[len("Bearer "):] if auth.startswith("Bearer ") else None
        if token is None or tokens.get(token, 0) < time.time():
            self.answer(401, {"error": "invalid_token"})
            return None
        return token

    def provision(self, body):
        token = self.bearer()
        if token is None:
            return
        numbers.setdefault(token, "+614" + "".join(secrets.choice("0123456789") for _ in range(8)))
        self.answer(201, {"destinationAddress": numbers[token], "expiryDate": int(time.time() * 1000) + 30 * 86400000})

    def sms(self, body):
        token = self.bearer()
        if token is None:
            return
        message = json.loads(body)
        message_id = secrets.token_hex(12)
        record({"kind": "sms", "to": message.get("to"), "from": message.get("from"), "text": message.get("body"), "id": message_id})
        self.answer(201, {"messages": [{"to": message.get("to"), "deliveryStatus": "MessageWaiting", "messageId": message_id}],
                          "messageType": "SMS", "numberSegments": 1})

    def push(self, body):
        if not self.headers.get("Authorization", "").startswith("key="):
            return self.answer(401, {"error": "unauthorized"})
        message = json.loads(body)
        data = message.get("data") or {}
        message_id = secrets.token_hex(12)
        record({"kind": "push", "to": message.get("to"), "title": data.get("title"), "text": data.get("body"), "id": message_id})
        self.answer(200, {"multicast_id": secrets.randbits(52), "success": 1, "failure": 0, "results": [{"message_id": message_id}]})

    def answer(self, status, payload):
        data = json.dumps(payload).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


def record(entry):
    entry["at"] = time.strftime("%Y-%m-%dT%H:%M:%S")
    with open(RECORD, "a") as f:
        f.write(json.dumps(entry) + "\n")


if __name__ == "__main__":
    RECORD = sys.argv[2]
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
