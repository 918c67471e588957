#!/bin/bash
# The start's one command: builds, starts the game server's stand-in on 127.0.0.1, runs the game
# (Start.exe) against it until stopped (Ctrl-C) or for --frames N, then stops the server.
#   ./run.sh [--print-gui] [--frames N] [other Start.exe options]
# GAME_SERVER_PORT (default 8470); GAME_SERVER_STATE (the player, default state.json beside
# GameServer.exe: delete it for a new player); GAME_SERVER_LOG (default <temp>/GameServer.log).
set -e
cd "$(dirname "$0")"
dotnet build Game.sln -nologo -v q
PORT=${GAME_SERVER_PORT:-8470}
mono stubs/GameServer/bin/Debug/net48/GameServer.exe "$PORT" > "${GAME_SERVER_LOG:-${TMPDIR:-/tmp}/GameServer.log}" 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null && break; sleep 0.1; done
mono Start/bin/Debug/net48/Start.exe --server "http://127.0.0.1:$PORT/" "$@"
