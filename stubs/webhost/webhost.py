#!/usr/bin/env python3
"""Stand-in for the program's web servers (the version page, the log and gallery upload): a small HTTP
server on this machine's loopback address only.

  webhost.py FOLDER [--port N] [-- COMMAND [ARGS...]]

- GET (and HEAD) serve the files under FOLDER: with PLAYER_WEB_ROOT pointing here, https://host/path is
  FOLDER/host/path.
- POST stores the request in FOLDER under the path it went to, one folder per request, numbered from 1:
  FOLDER/<host>/<path>.posts/<n>/ holds each form field (multipart or url-encoded) as a file named after the field,
  or the whole body as `body` when it is no form, and `_request` (the request line and content type). It answers 200,
  or 500 when the request cannot be stored there (for example where a file stands in the way).
- The first line printed is `WEBHOST http://127.0.0.1:<port>` (port 0, the default, takes a free port).
- With a COMMAND it runs that command with PLAYER_WEB_ROOT set to this server and stops when the command ends,
  exiting with its exit code (for example `webhost.py /tmp/web -- ./start.sh < script.txt`). Without one it serves
  until it is interrupted or the process that started it ends.
"""
import argparse
import os
import re
import signal
import subprocess
import sys
import threading
import time
from email import policy
from email.parser import BytesParser
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

lock = threading.Lock()


def safe_name(name):
    return re.sub(r"[^A-Za-z0-9._-]", "_", name or "") or "_"


def form_fields(content_type, body):
    """The fields of a form body as (name, bytes) pairs; None when the body is no form."""
    kind = content_type.split(";")[0].strip().lower()
    if kind == "multipart/form-data":
        message = BytesParser(policy=policy.HTTP).parsebytes(
            b"MIME-Version: 1.0\r\nContent-Type: " + content_type.encode("latin-1") + b"\r\n\r\n" + body)
        return [(part.get_param("name", header="content-disposition"), part.get_payload(decode=True) or b"")
                for part in message.iter_parts()]
    if kind == "application/x-www-form-urlencoded":
        return [(k, v.encode("utf-8")) for k, v in parse_qsl(body.decode("utf-8"), keep_blank_values=True)]
    return None


class Handler(SimpleHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        content_type = self.headers.get("Content-Type", "")
        try:
            folder = self.store(urlsplit(self.path).path, content_type, body)
        except OSError as error:
            self.send_error(500, "Could not store the request: %s" % error.strerror)
            return
        answer = b"OK\n"
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)
        sys.stderr.write("WEBHOST stored in %s\n" % folder)

    def store(self, path, content_type, body):
        target = self.translate_path(path) + ".posts"
        with lock:
            os.makedirs(target, exist_ok=True)
            n = 1
            while os.path.exists(os.path.join(target, str(n))):
                n += 1
            folder = os.path.join(target, str(n))
            os.makedirs(folder)
        with open(os.path.join(folder, "_request"), "w", encoding="utf-8") as f:
            f.write("POST " + self.path + "\nContent-Type: " + content_type + "\n")
        fields = form_fields(content_type, body)
        for name, data in fields if fields is not None else [("body", body)]:
            with open(os.path.join(folder, safe_name(name)), "wb") as f:
                f.write(data)
        return folder

    def log_message(self, format, *args):
        sys.stderr.write("WEBHOST " + (format % args) + "\n")


def main():
    parser = argparse.ArgumentParser(description="Local web server stand-in (loopback only).")
    parser.add_argument("folder")
    parser.add_argument("--port", type=int, default=0)
    # Everything after the first "--" is the command, so --port may stand before or after the folder.
    argv = sys.argv[1:]
    split = argv.index("--") if "--" in argv else len(argv)
    args, command = parser.parse_args(argv[:split]), argv[split + 1:]

    folder = os.path.abspath(args.folder)
    os.makedirs(folder, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), lambda *a, **k: Handler(*a, directory=folder, **k))
    server.daemon_threads = True
    root = "http://127.0.0.1:%d" % server.server_address[1]
    print("WEBHOST " + root, flush=True)
    threading.Thread(target=server.serve_forever, daemon=True).start()

    # Stopped from outside (SIGTERM): the finally below still runs, and the command, if any, is stopped with it.
    signal.signal(signal.SIGTERM, lambda signum, frame: sys.exit(128 + signum))
    try:
        if command:
            env = dict(os.environ, PLAYER_WEB_ROOT=root)
            sys.exit(subprocess.call(command, env=env))
        parent = os.getppid()
        while os.getppid() == parent:
            time.sleep(0.5)
    except KeyboardInterrupt:
        pass
    finally:
        server.shutdown()


if __name__ == "__main__":
    main()
