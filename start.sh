#!/usr/bin/env bash
# Starts the game (the example host) together with the web services stand-in (stubs/WebServices) on a free port of
# 127.0.0.1, with UNITY_URL_MAP pointing the game's three service URLs at it. The console is the game's; the stand-in
# stops when the game exits. UNITY_CACHE_PATH and UNITY_OFFLINE are passed on as they are.
set -e
cd "$(dirname "$0")"

for project in host/Host.csproj stubs/WebServices/WebServices.csproj; do
    if ! output=$(dotnet build -nologo -v q "$project" </dev/null 2>&1); then
        echo "$output" >&2
        exit 1
    fi
done

port=$((20000 + RANDOM % 20000))
while (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
    port=$((20000 + RANDOM % 20000))
done

# The stand-in runs until its standard input, this coprocess pipe, is closed.
coproc WEB { exec dotnet stubs/WebServices/bin/Debug/net10.0/WebServices.dll "$port"; }
web_pid=$WEB_PID
web_in=${WEB[1]}
trap 'exec {web_in}>&-; wait "$web_pid" 2>/dev/null || true' EXIT
read -r listening <&"${WEB[0]}"
[[ $listening == "listening on "* ]] || { echo "the web services stand-in did not start" >&2; exit 1; }

local="http://127.0.0.1:$port/"
UNITY_URL_MAP="https://sheets.googleapis.com/=$local;https://reinstall-detector.example/=$local;https://deals.example/=$local" \
    dotnet run --no-build --project host
