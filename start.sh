#!/usr/bin/env bash
# Starts Suporte GIS on this machine: builds if needed, starts the SQL Server stand-in on a fresh
# copy of the seed and the download stand-in (stubs/web), runs SuporteGis.exe under mono on the
# current DISPLAY, and stops the stand-ins when the program ends. Extra arguments go to the
# program (for instance a session link).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
[ -f SuporteGis/bin/Debug/net48/SuporteGis.exe ] && [ -f stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll ] || ./build.sh
data=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$data"' EXIT
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll --data "$data" --seed stubs/SqlServer/seed.sql &
python3 -m http.server 8000 --bind 127.0.0.1 --directory stubs/web >/dev/null 2>&1 &
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done
cd SuporteGis/bin/Debug/net48
mono SuporteGis.exe "$@"
