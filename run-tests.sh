#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono in a virtual X display.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build Zalralix.sln -nologo -v quiet
# the account and catalogue server stand-in, with a fresh accounts file, for the length of the run
mono bin/ServerStandIn.exe "$(mktemp)" >/dev/null & server=$!
trap 'kill $server' EXIT
for _ in {1..50}; do (exec 3<>/dev/tcp/localhost/8642) 2>/dev/null && break; sleep 0.2; done
# fresh application-data folders, so the file stores and user settings start empty
export MONO_IOMAP=all XDG_CONFIG_HOME="$(mktemp -d)" XDG_DATA_HOME="$(mktemp -d)"
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
cd bin
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" Zalralix.Tests.dll -parallel none -noshadow -noappdomain -xml ../bin/test-results.xml
python3 - <<'PY'
import xml.etree.ElementTree as E
a = E.parse("test-results.xml").getroot().find("assembly")
print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
