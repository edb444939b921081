#!/usr/bin/env bash
# Starts the game server stand-in on a free loopback port, then the Host (the player) pointed at
# it; stops the server when the Host ends. Settings: see README.md (GAME_DATA_DIR, FB_USER_ID, ...).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1]); s.close()')
dotnet build "$here/Host" -v q -nologo >/dev/null
dotnet build "$here/GameServer" -v q -nologo >/dev/null
dotnet "$here/GameServer/bin/Debug/net10.0/GameServer.dll" --port "$port" >"${TMPDIR:-/tmp}/gameserver-$port.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
	if grep -q "listening" "${TMPDIR:-/tmp}/gameserver-$port.log" 2>/dev/null; then break; fi
	sleep 0.1
done
export GAME_API_URL="http://127.0.0.1:$port"
dotnet "$here/Host/bin/Debug/net10.0/Host.dll"
