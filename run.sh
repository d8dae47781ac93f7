#!/usr/bin/env bash
# Starts the online level server stand-in on 127.0.0.1 (port CUTEFORAGER_SERVER_PORT, or a free one),
# then the game pointed at it, reading the player's commands from standard input; stops the server when the game ends.
set -e
cd "$(dirname "$0")"
dotnet build src/CuteForager.csproj -nologo -v q >&2
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >&2
dir=$(mktemp -d)
mkfifo "$dir/in"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "${CUTEFORAGER_SERVER_PORT:-0}" < "$dir/in" > "$dir/log" &
server=$!
exec 3> "$dir/in"
trap 'exec 3>&-; kill $server 2>/dev/null; rm -rf "$dir"' EXIT
until grep -q "Listening" "$dir/log"; do
	kill -0 $server 2>/dev/null || { cat "$dir/log" >&2; exit 1; }
	sleep 0.1
done
export CUTEFORAGER_SERVER_URL=$(grep -o 'http://[^ ]*' "$dir/log" | head -1)
echo "level server: $CUTEFORAGER_SERVER_URL" >&2
dotnet src/bin/Debug/net10.0/CuteForager.dll
