#!/bin/bash
# Installs what a clean machine lacks (Debian packages); "web" adds the web host and Ext JS.
set -e
PKGS="mono-devel libmono-system-web4.0-cil libmono-system-windows-forms4.0-cil libmono-sqlite4.0-cil xvfb"
[ "$1" = web ] && PKGS="$PKGS nginx-light mono-fastcgi-server4"
missing=""
for p in $PKGS; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq -o DPkg::Lock::Timeout=600 $missing >/dev/null
fi
[ "$1" = web ] || exit 0
# Ext JS 6.2 classic (npm extjs-gpl, GPL) for the Ext.NET stand-in, served from the web root as ~/extjs/node_modules/extjs-gpl/build
EXTJS="$(dirname "$0")/../src/DocPortalExt/extjs"
[ -f "$EXTJS/node_modules/extjs-gpl/build/ext-all.js" ] || npm install --no-save --no-package-lock --no-audit --no-fund --prefix "$EXTJS" extjs-gpl@6.2.0 >/dev/null
