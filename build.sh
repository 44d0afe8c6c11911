#!/usr/bin/env bash
# Builds the whole solution (the three parts, the stand-ins, the examples and the tests) and
# stubs/kernel32's libkernel32.so, which goes next to the program and the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build SuporteGis.sln -v q -nologo
