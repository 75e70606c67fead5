# Stand-in for the studio's web server: feedback reports and the version check.
#
# Usage: python3 stubs/server/server.py PORT REPORTFILE LIVEVERSION
#
# The game keeps its absolute URLs (http://play.studio.example/tb/?, .../version/?) and reaches
# this server through the http_proxy setting, so request paths may be absolute URLs. Both
# absolute and plain paths are matched on the path part after the host.
#   POST /tb/...       form fields (urlencoded or multipart) -> one line in REPORTFILE, answer "OK"
#   GET|POST /version/... -> <version liveVersion="LIVEVERSION"/>
#   anything else     -> 404

import argparse
import email.parser
import email.policy
import signal
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import quoteattr


def escape(text):
    return (text.replace("\\", "\\\\").replace("\t", "\\t")
            .replace("\r", "\\r").replace("\n", "\\n"))


def parse_form(content_type, body):
    """Returns a list of (key, value) pairs from a urlencoded or multipart body."""
    if content_type.lower().startswith("multipart/form-data"):
        raw = b"Content-Type: " + content_type.encode("latin-1") + b"\r\n\r\n" + body
        message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(raw)
        fields = []
        for part in message.iter_parts():
            name = part.get_param("name", header="content-disposition") or ""
            data = part.get_payload(decode=True) or b""
            fields.append((name, data.decode("utf-8", "replace")))
        return fields
    text = body.decode("utf-8", "replace")
    fields = []
    for key, values in parse_qs(text, keep_blank_values=True).items():
        for value in values:
            fields.append((key, value))
    return fields


class Handler(BaseHTTPRequestHandler):
    server_version = "StudioStandIn/1.0"

    def do_GET(self):
        self.handle_request(b"")

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length > 0 else b""
        self.handle_request(body)

    def handle_request(self, body):
        path = urlsplit(self.path).path
        if path.startswith("/tb/") and self.command == "POST":
            fields = parse_form(self.headers.get("Content-Type", ""), body)
            line = "\t".join(escape(k) + "=" + escape(v) for k, v in fields)
            with open(self.server.report_file, "a", encoding="utf-8") as f:
                f.write(line + "\n")
            self.answer(200, "text/plain; charset=utf-8", "OK")
        elif path.startswith("/version/"):
            xml = "<version liveVersion=" + quoteattr(self.server.live_version) + "/>"
            self.answer(200, "text/xml; charset=utf-8", xml)
        else:
            self.answer(404, "text/plain; charset=utf-8", "Not found")

    def answer(self, status, content_type, text):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        sys.stdout.write("%s %s\n" % (self.address_string(), format % args))
        sys.stdout.flush()


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the studio's web server.")
    parser.add_argument("port", type=int, help="port to listen on at 127.0.0.1")
    parser.add_argument("reportfile", help="file the feedback reports are appended to")
    parser.add_argument("liveversion", help="version the version check answers with")
    args = parser.parse_args()

    server = HTTPServer(("127.0.0.1", args.port), Handler)
    server.report_file = args.reportfile
    server.live_version = args.liveversion

    def stop(signum, frame):
        raise KeyboardInterrupt

    signal.signal(signal.SIGTERM, stop)
    # Also when started in the background, where the shell leaves SIGINT ignored.
    signal.signal(signal.SIGINT, stop)
    print("Listening on 127.0.0.1:%d" % args.port, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == "__main__":
    main()
