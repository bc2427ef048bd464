#!/bin/bash
# Runs the ValroVex.Forms example under Xvfb on the demo installation (run/, laid out by demo/Layout on the
# SQL Server stand-in, started here unless already listening) and saves two screenshots:
# run/formsdemo.png (the controls) and run/formsdemo-dialog.png (the folder dialog of FormPath).
cd "$(dirname "$0")/../.." || exit 1
ROOT=$(pwd); RUN=$ROOT/run; SQL_PORT=${SQL_PORT:-14330}; SCREEN=${SCREEN:-:91}; WAIT=${WAIT:-15}
mkdir -p "$RUN"
bash scripts/setup.sh || exit 1
command -v import >/dev/null || DEBIAN_FRONTEND=noninteractive apt-get install -y -qq imagemagick >/dev/null
for p in stubs/SqlServer/SqlServer.csproj demo/Layout/Layout.csproj examples/FormsDemo/FormsDemo.csproj; do
  dotnet build "$p" -v q -nologo >/dev/null || { echo "build failed: $p"; exit 1; }
done
# Where ValroVex keeps the shared settings (the demo installation's core settings), as scripts/start.sh sets it
export VALROVEX_SHARED_DATA=$RUN/settings
listening() { (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null; }
if ! listening $SQL_PORT; then
  mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe --port $SQL_PORT --data "$RUN/sqldata" > "$RUN/sqlserver.log" 2>&1 &
  SQLPID=$!
  for i in $(seq 30); do listening $SQL_PORT && break; sleep 1; done
fi
SHARED=$(mono demo/Layout/bin/Layout.exe "$RUN" $SQL_PORT | sed -n 's/^Shared path: //p')
[ -n "$SHARED" ] || echo "demo database not laid out: the EDM controls stay empty"
Xvfb $SCREEN -screen 0 1280x900x24 -nolisten tcp > "$RUN/xvfb.log" 2>&1 &
XPID=$!
sleep 2
for mode in "" --dialog; do
  DISPLAY=$SCREEN mono examples/FormsDemo/bin/FormsDemo.exe demo $SHARED $mode > "$RUN/formsdemo$mode.log" 2>&1 &
  APP=$!
  sleep $WAIT
  import -display $SCREEN -window root "$RUN/formsdemo${mode/--/-}.png" && echo "screenshot: run/formsdemo${mode/--/-}.png"
  kill $APP 2>/dev/null; wait $APP 2>/dev/null
done
kill $XPID 2>/dev/null
[ -n "$SQLPID" ] && kill $SQLPID 2>/dev/null
exit 0
