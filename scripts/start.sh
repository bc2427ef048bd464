#!/bin/bash
# Starts the portal on a clean checkout: installs what is missing, builds if needed, lays out the demo
# installation under run/ if absent, starts the SQL Server stand-in, fastcgi-mono-server4 and nginx on
# 127.0.0.1, and prints the address. scripts/stop.sh stops them.
cd "$(dirname "$0")/.." || exit 1
ROOT=$(pwd); RUN=$ROOT/run; WEB=$ROOT/src/DocPortalExt
PORT=${PORT:-8080}; FCGI_PORT=${FCGI_PORT:-9000}
bash scripts/setup.sh web || exit 1
mkdir -p "$RUN"
[ -f "$WEB/bin/DocPortalExt.dll" ] || dotnet build src/DocPortalExt.csproj -v q -nologo || exit 1
bash scripts/stop.sh >/dev/null 2>&1
cd "$RUN"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:$FCGI_PORT \
  > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed -e "s#@RUN@#$RUN#g; s#@WEB@#$WEB#g; s#@PORT@#$PORT#g; s#@FCGI@#$FCGI_PORT#g" "$ROOT/scripts/nginx.conf" > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" || exit 1
echo "DocPortalExt: http://127.0.0.1:$PORT/"
