#!/bin/bash
# Builds the portal and its tests, runs the tests under mono; last line: "N passed, N failed".
cd "$(dirname "$0")/.." || exit 1
dotnet build tests/DocPortalExt.Tests/DocPortalExt.Tests.csproj -v q -nologo -clp:ErrorsOnly || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=tests/DocPortalExt.Tests/bin/Debug/net48
mono "$runner" "$out/DocPortalExt.Tests.dll" -noappdomain -noshadow -xml "$out/results.xml" "$@"
rc=$?
total=$(grep -oE 'total="[0-9]+"' "$out/results.xml" | head -1 | grep -oE '[0-9]+')
failed=$(grep -oE 'failed="[0-9]+"' "$out/results.xml" | head -1 | grep -oE '[0-9]+')
errors=$(grep -oE 'errors="[0-9]+"' "$out/results.xml" | head -1 | grep -oE '[0-9]+')
skipped=$(grep -oE 'skipped="[0-9]+"' "$out/results.xml" | head -1 | grep -oE '[0-9]+')
failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ $rc -eq 0 ] && [ "$failed" -eq 0 ]
