#!/usr/bin/env bash
# Builds the program, its stand-ins and the tests, then runs the tests under Mono and Xvfb.
# The last line reads "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build tests/FIUReporting.Tests -c Release -nologo -v q
out=tests/FIUReporting.Tests/bin/Release/net48
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
export MONO_IOMAP=all PATH="$PWD/stubs:$PATH"
set +e
xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner" "$out/FIUReporting.Tests.dll" -noshadow -xml "$out/results.xml"
status=$?
set -e
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
PY
exit $status
