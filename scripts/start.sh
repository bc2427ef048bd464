#!/bin/bash
# Starts the portal on a clean checkout: installs what is missing, builds if needed, lays out the demo installation
# under run/ if absent, starts the SQL Server stand-in, fastcgi-mono-server4 and nginx on 127.0.0.1, and prints the
# address. scripts/stop.sh stops them.
cd "$(dirname "$0")/.." || exit 1
ROOT=$(pwd); RUN=$ROOT/run; WEB=$ROOT/src/DocPortalExt; DLL=$WEB/bin/DocPortalExt.dll
PORT=${PORT:-8080}; FCGI_PORT=${FCGI_PORT:-9000}; SQL_PORT=${SQL_PORT:-14330}
bash scripts/setup.sh web || exit 1
mkdir -p "$RUN"
bash scripts/stop.sh >/dev/null 2>&1

# Build if the assembly is missing or older than a source
newer=$( [ -f "$DLL" ] && find src stubs \( -path '*/bin' -o -path '*/obj' -o -path '*/node_modules' -o -path '*/extjs' \) -prune -o \
  \( -name '*.cs' -o -name '*.csproj' -o -name '*.props' -o -name '*.js' \) -newer "$DLL" -print -quit )
if [ ! -f "$DLL" ] || [ -n "$newer" ]; then dotnet build src/DocPortalExt.csproj -v q -nologo -clp:ErrorsOnly || exit 1; fi

# Where ValroVex keeps the shared settings (PathItem.AssemblySharedData): the core settings XML of the demo installation
export VALROVEX_SHARED_DATA=$RUN/settings

# SQL Server stand-in (stubs/SqlServer): a SQLite file per database under run/sqldata
SQLEXE=$ROOT/stubs/SqlServer/bin/Debug/net48/SqlServer.exe
if [ -f stubs/SqlServer/SqlServer.csproj ]; then
  [ -f "$SQLEXE" ] || dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo -clp:ErrorsOnly || exit 1
  nohup mono "$SQLEXE" --port $SQL_PORT --data "$RUN/sqldata" > "$RUN/sqlserver.log" 2>&1 &
  echo $! > "$RUN/sqlserver.pid"
  for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$SQL_PORT) 2>/dev/null && break; sleep 0.2; done
fi

# Demo installation (database in the stand-in, shared path run/shared, core settings): the lay-out skips what is there
[ -f demo/Layout/bin/Layout.exe ] && [ demo/Layout/bin/Layout.exe -nt "$DLL" ] || dotnet build demo/Layout/Layout.csproj -v q -nologo -clp:ErrorsOnly || exit 1
mono demo/Layout/bin/Layout.exe "$RUN" $SQL_PORT > "$RUN/layout.log" 2>&1 || { cat "$RUN/layout.log"; exit 1; }

cd "$RUN"
nohup fastcgi-mono-server4 --applications=/:"$WEB" --socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed -e "s#@RUN@#$RUN#g; s#@WEB@#$WEB#g; s#@PORT@#$PORT#g; s#@FCGI@#$FCGI_PORT#g" "$ROOT/scripts/nginx.conf" > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" || exit 1
# First request: ASP.NET compiles the application
for i in $(seq 60); do case "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:$PORT/Login.aspx)" in 200|302) break;; esac; sleep 1; done
echo "DocPortalExt: http://127.0.0.1:$PORT/"
