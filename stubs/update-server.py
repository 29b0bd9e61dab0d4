#!/usr/bin/env python3
"""Stand-in for the update server (updates.example), which cannot be had here.

A static file server on 127.0.0.1 that serves the folder stubs/updates/. It answers
proxy-form requests (GET http://updates.example/soft/... HTTP/1.1) by the URL's path, so the updater reaches it through http_proxy and keeps its own URL.
Usage: update-server.py PORT; each request is logged on standard error.
"""
import functools, http.server, os, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def do_GET(self):
        self.path = urllib.parse.urlsplit(self.path).path
        super().do_GET()


folder = os.path.join(os.path.dirname(os.path.abspath(__file__)), "updates")
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), functools.partial(Handler, directory=folder)).serve_forever()
