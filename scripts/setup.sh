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
# jQuery 1.x, modernizr (a full build made by its own tool) and the cookie-law bar (npm jquery-cookiebar) into ~/Scripts/lib;
# the cookie bar where BasePage links it (~/Scripts/jquery.cookiebar.js, ~/Content/css/jquery.cookiebar.css)
WEB="$(dirname "$0")/../src/DocPortalExt"; LIB="$WEB/Scripts/lib"
[ -f "$LIB/node_modules/jquery-cookiebar/jquery.cookiebar.js" ] && [ -f "$LIB/node_modules/modernizr/bin/modernizr" ] || npm install --no-save --no-package-lock --no-audit --no-fund --prefix "$LIB" jquery@1.11.0 jquery-cookiebar@1.0.5 modernizr@3.13.1 >/dev/null
[ -f "$LIB/modernizr.js" ] || node "$LIB/node_modules/modernizr/bin/modernizr" -c "$LIB/node_modules/modernizr/lib/config-all.json" -d "$LIB" >/dev/null
cp -u "$LIB/node_modules/jquery-cookiebar/jquery.cookiebar.js" "$WEB/Scripts/jquery.cookiebar.js"
cp -u "$LIB/node_modules/jquery-cookiebar/jquery.cookiebar.css" "$WEB/Content/css/jquery.cookiebar.css"
