#!/usr/bin/env bash
# Starts the server stand-in with the example's answers and key, runs the example against it on
# this machine's loopback, and stops the server. PORT picks the port (8642 by default).
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-8642}
key=example-shared-secret
dotnet build -v q -nologo stubs/SelnoRelServer >/dev/null
dotnet build -v q -nologo example >/dev/null
dotnet stubs/SelnoRelServer/bin/Debug/net10.0/SelnoRelServer.dll "$port" 1.0.0 example/answers.json "$key" &
server=$!
trap 'kill $server' EXIT
for _ in $(seq 100); do (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
dotnet example/bin/Debug/net10.0/Example.dll "http://127.0.0.1:$port" "$key"
