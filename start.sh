#!/usr/bin/env bash
# Starts the game server stand-in on loopback, then the game pointed at it.
# Typed commands come on standard input: click PATH, type PATH TEXT, wait SECONDS.
set -e
cd "$(dirname "$0")"
dotnet build example -v q -nologo >&2
dotnet build stubs/GameServer -v q -nologo >&2
port=${GAME_SERVER_PORT:-5080}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --urls "http://127.0.0.1:$port" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
  (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done
GAME_API_URL="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
