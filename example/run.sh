#!/usr/bin/env bash
# Starts the monitor stand-in on 127.0.0.1, runs the example against it, then stops the stand-in.
# Usage: example/run.sh [host]   (without a host the example shows the settings dialog)
set -euo pipefail
cd "$(dirname "$0")/.."
export MONITOR_SEARCH_ADDRESS=127.0.0.1
dotnet build example/Example.csproj -nologo -v q >/dev/null
dotnet build stubs/MonitorStandIn/MonitorStandIn.csproj -nologo -v q >/dev/null
mono stubs/MonitorStandIn/bin/Debug/net48/MonitorStandIn.exe &
standin=$!
trap 'kill $standin' EXIT
for _ in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/18081) 2>/dev/null && break
    sleep 0.2
done
mono example/bin/Debug/net48/Example.exe "$@"
