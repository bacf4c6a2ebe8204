#!/usr/bin/env bash
# Starts the server stand-in and the game (the start program) together; the game reads its commands from stdin.
set -e
cd "$(dirname "$0")"
dotnet build Cation.sln -v q -nologo > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > /tmp/cation-server.log 2>&1 < /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet player/bin/Debug/net10.0/Player.dll
