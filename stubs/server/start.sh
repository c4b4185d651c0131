#!/usr/bin/env bash
# Starts the account and catalogue server stand-in on http://localhost:8642/ (Ctrl+C stops it).
# Arguments: [accounts file] [catalogue file]; by default bin/accounts.txt and bin/catalogue.txt.
set -e
cd "$(dirname "$0")/../.."
dotnet build stubs/server/ServerStandIn.csproj -nologo -v quiet >/dev/null
exec mono bin/ServerStandIn.exe "$@"
