#!/usr/bin/env bash
# Builds when needed and starts the program under Mono (the code joins paths with '\').
set -e
cd "$(dirname "$0")"
dotnet build src -c Release -nologo -v q
export MONO_IOMAP=all PATH="$PWD/stubs:$PATH"
exec mono src/bin/Release/net48/FIUReporting.exe
