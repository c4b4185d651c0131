#!/usr/bin/env bash
# Starts the front end with the server stand-in on localhost:8642 and the browser stand-in on the
# PATH, under Xvfb when there is no display. Arguments go to the program (e.g. a zalralix:// link).
set -e
cd "$(dirname "$0")/.."
[ -f bin/Zalralix.FrontEnd.exe ] || dotnet build Zalralix.sln -nologo -v quiet
bash stubs/server/start.sh & server=$!
trap 'kill $server' EXIT
sleep 3
export PATH="$PWD/stubs/browser:$PATH" MONO_IOMAP=all
cd bin
if [ -n "$DISPLAY" ]; then mono Zalralix.FrontEnd.exe "$@"
else xvfb-run -a -s "-screen 0 1280x1024x24" mono Zalralix.FrontEnd.exe "$@"; fi
