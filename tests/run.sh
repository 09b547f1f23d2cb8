#!/usr/bin/env bash
# Builds PrintApp and runs its tests under Xvfb. Starts cupsd, with cups-pdf as the default
# printer, and the backend stand-in, and stops what it started.
set -euo pipefail
cd "$(dirname "$0")/.."
started_cupsd=
if ! pgrep -x cupsd >/dev/null; then
    /usr/sbin/cupsd
    started_cupsd=yes
fi
until lpstat -r >/dev/null 2>&1; do sleep 1; done
lpadmin -p PDF -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E && lpadmin -d PDF
python3 stubs/backend.py &
backend=$!
trap 'kill $backend; [ -z "$started_cupsd" ] || pkill -x cupsd' EXIT
dotnet build tests
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow
