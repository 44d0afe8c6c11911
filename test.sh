#!/usr/bin/env bash
# Builds everything and runs all the tests: starts the SQL Server stand-in on a fresh copy of the
# seed (port 1433) and on an empty data folder (port 1434), and the download stand-in (stubs/web on
# port 8000), runs the tests under xvfb-run, then stops the stand-ins.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
./build.sh
seed=$(mktemp -d) empty=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$seed" "$empty"' EXIT
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll --data "$seed" --seed stubs/SqlServer/seed.sql &
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll --data "$empty" --port 1434 &
python3 -m http.server 8000 --bind 127.0.0.1 --directory stubs/web >/dev/null 2>&1 &
for port in 1433 1434 8000; do
  for _ in $(seq 100); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
xvfb-run -a dotnet test SuporteGis.sln --no-build -v q -nologo "$@"
