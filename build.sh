#!/usr/bin/env bash
# Builds stubs/kernel32's libkernel32.so (copied next to every program that uses ActualizadorGis)
# and the whole solution: the three parts, the stand-ins, the examples and the tests.
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o stubs/kernel32/libkernel32.so stubs/kernel32/kernel32.c
dotnet build SuporteGis.sln -v q -nologo
