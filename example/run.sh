#!/usr/bin/env bash
# Starts the SQL Server stand-in of stubs/ on the port that App.config names, with a fresh data folder,
# runs the example with the barcode given (8001 when none is), then stops the stand-in.
set -euo pipefail
cd "$(dirname "$0")/.."
port=$(grep -o 'localhost:[0-9]*' example/App.config | head -1 | cut -d: -f2)
data=$(mktemp -d)
dotnet build stubs -v q --nologo >/dev/null
dotnet build example -v q --nologo >/dev/null
dotnet stubs/bin/Debug/net10.0/SqlServerStub.dll "$port" "$data" >/dev/null &
trap 'kill $!; rm -rf "$data"' EXIT
for i in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
dotnet example/bin/Debug/net10.0/Example.dll "${1:-8001}"
