#!/usr/bin/env bash
# Starts the game: the game-server stand-in on 127.0.0.1, then the player. The player runs until the
# game quits, or for the seconds given as the first argument; its touches come from standard input
# ("click <object name>" lines), e.g.  echo "click OpeningSkip" | ./start.sh 60
set -euo pipefail
cd "$(dirname "$0")"
# The port that the packaged settings (assets/StreamingAssets/game_settings.json) point the game at;
# another (PORT=...) points the game at it through GAME_SERVER_URL.
PORT=${PORT:-18090}
if [ "$PORT" != 18090 ]; then export GAME_SERVER_URL="http://127.0.0.1:$PORT/"; fi
dotnet build stubs/GameServer/GameServer.csproj -o build/GameServer -nologo -v q
dotnet build stubs/Player/Player.csproj -o build/Player -nologo -v q
mono build/GameServer/GameServer.exe "$PORT" > build/server.log 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
mono build/Player/Player.exe "$@"
