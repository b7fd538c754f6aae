#!/usr/bin/env bash
# Starts the program: the server stand-in on this machine, then the device with the app pointed at it.
# Usage: ./start.sh [DATA_FOLDER]   (the app's data folder is kept between runs, as on a phone)
set -euo pipefail
cd "$(dirname "$0")"
data="${1:-$HOME/.misarex-device}"
port="${MISAREX_PORT:-5080}"
dotnet build -v q -nologo stubs/Device/Device.csproj >&2
dotnet build -v q -nologo MisarexDroid/MisarexDroid.csproj >&2
dotnet build -v q -nologo stubs/Server/Server.csproj >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls "http://127.0.0.1:$port" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do curl -s "http://127.0.0.1:$port/api/qping" >/dev/null && break; sleep 0.2; done
MISAREX_HOST="http://127.0.0.1:$port" MISAREX_GEOCODING_HOST="http://127.0.0.1:$port" dotnet stubs/Device/bin/Debug/net10.0/Device.dll --app MisarexDroid/bin/Debug/net10.0/MisarexDroid.dll --data "$data"
