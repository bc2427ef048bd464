#!/bin/bash
# Stops what scripts/start.sh started.
cd "$(dirname "$0")/../run" 2>/dev/null || exit 0
[ -f nginx.pid ] && nginx -c "$(pwd)/nginx.conf" -s stop
for p in fastcgi sqlserver; do [ -f $p.pid ] && kill $(cat $p.pid) 2>/dev/null; rm -f $p.pid; done
exit 0
