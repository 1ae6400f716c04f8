#!/usr/bin/env python3
"""Licence server stand-in (not the vendor's server): refuses every request, in the form the
online dialogs read: "REFUSED" on the first line and the reason on the next.

Usage: python3 stubs/licence-server.py PORT   (listens on 127.0.0.1 only)
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def answer(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        body = b"REFUSED\nThis copy has no licence.\n"
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = do_POST = answer


HTTPServer(("127.0.0.1", int(sys.argv[1])), Refuse).serve_forever()
