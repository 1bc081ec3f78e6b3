#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1, then the host, which reads commands on standard input.
# PORT picks the server's port (default 5080); NO_SERVER=1 starts the host alone, as with the server down.
set -e
cd "$(dirname "$0")"
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >/dev/null
dotnet build host/Host.csproj -v q -nologo >/dev/null
port=${PORT:-5080}
if [ -z "$NO_SERVER" ]; then
	dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "http://127.0.0.1:$port/" &
	server=$!
	trap 'kill $server' EXIT
	sleep 1
fi
GAME_SERVER_URL="http://127.0.0.1:$port/v1" dotnet host/bin/Debug/net10.0/DorteRia.Host.dll
