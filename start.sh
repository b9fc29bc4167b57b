#!/usr/bin/env bash
# The start: builds, starts the backend replacement (stubs/MobileBackend) on 127.0.0.1 and the app on
# the stand-in phone (stubs/AndroidHost) against it. The phone reads its commands from standard input
# and prints its screen to standard output; the logs of the app and the backend go to standard error.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MeldaRa.sln -nologo -v q >&2
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/MobileBackend/bin/Debug/net10.0/MobileBackend.dll --urls "http://127.0.0.1:$port" >&2 &
backend=$!
trap 'kill $backend 2>/dev/null' EXIT
for _ in $(seq 100); do
	(exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
	sleep 0.1
done
MELDARA_BACKEND="http://127.0.0.1:$port" dotnet stubs/AndroidHost/bin/Debug/net10.0/AndroidHost.dll "$@"
