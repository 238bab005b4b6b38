#!/usr/bin/env python3
"""Stand-in for the servers PTChainCalc and PTChainCalcUpdate call: the update downloads, the stock
list and the commercial-message service. It answers on one port whatever the host name:

  GET  /CalcDownload/<file>                   a file from files/
  GET  /Service/GetAppVersion?appId&lngId     {"VersionNumber": n} from messages.json
  GET  /Service/GetAppLngMessageIdList?...    {"listALM_Ids": [ids of that language]}
  POST /Service/GetMessagesList  ALM_Ids=...  {"messagesList": [the messages asked for]}
  GET  /Messages/<file>                       a message zip from files/Messages/

Start: python3 stubs/update-server/server.py [port]   (default 80, the port of the placeholder URLs)
       python3 stubs/update-server/server.py 443 cert.pem   (HTTPS, for the updater's downloads)
"""
import json
import os
import ssl
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
FILES = os.path.join(HERE, "files")


def load_messages():
    with open(os.path.join(HERE, "messages.json"), encoding="utf-8") as f:
        return json.load(f)


class Handler(BaseHTTPRequestHandler):
    def send(self, body, ctype="application/json"):
        self.send_response(200)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def send_json(self, obj):
        self.send(json.dumps(obj).encode("utf-8"))

    def send_file(self, rel):
        path = os.path.normpath(os.path.join(FILES, rel))
        if not path.startswith(FILES + os.sep) or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            self.send(f.read(), "application/octet-stream")

    def do_GET(self):
        url = urlsplit(self.path)
        path = unquote(url.path)
        query = parse_qs(url.query)
        data = load_messages()
        lng = int(query.get("lngId", ["0"])[0] or 0)
        if path.endswith("/Service/GetAppVersion"):
            self.send_json({"VersionNumber": data["VersionNumber"]})
        elif path.endswith("/Service/GetAppLngMessageIdList"):
            self.send_json({"listALM_Ids": [m["ID"] for m in data["messagesList"] if m["LngID"] == lng]})
        elif path.startswith("/CalcDownload/"):
            self.send_file(path[len("/CalcDownload/"):])
        elif path.startswith("/Messages/"):
            self.send_file(path.lstrip("/"))
        else:
            self.send_error(404)

    def do_POST(self):
        if not urlsplit(self.path).path.endswith("/Service/GetMessagesList"):
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        ids = {int(i) for i in parse_qs(body).get("ALM_Ids", []) if i.strip().isdigit()}
        self.send_json({"messagesList": [m for m in load_messages()["messagesList"] if m["ID"] in ids]})


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 80
    print("update stand-in on port", port)
    server = ThreadingHTTPServer(("", port), Handler)
    if len(sys.argv) > 2:
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(sys.argv[2])
        server.socket = context.wrap_socket(server.socket, server_side=True)
    server.serve_forever()
