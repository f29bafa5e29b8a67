#!/usr/bin/env bash
# Stand-in for the release feed: serves the release record violet.json in this folder
# as a static file on http://127.0.0.1:8000/violet.json, with Python's own static server.
cd "$(dirname "$0")"
exec python3 -m http.server 8000 --bind 127.0.0.1
