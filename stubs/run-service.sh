#!/usr/bin/env bash
# Starts the KFX Notifier service under Mono with all it needs from stubs/: the Kofax stand-in's
# licence data (Kofax/KofaxLicenses.txt), the registry key seeded from kfx-notifier.settings,
# the event log kept in a folder, and backslash paths mapped. Stop it with Ctrl+C.
# KFX_SETTINGS, KOFAX_LICENSE_DATA and KFX_EVENTLOG may point elsewhere.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
BIN=$ROOT/003_WinService/bin/Debug/net48
export KFX_SETTINGS=$(readlink -f "${KFX_SETTINGS:-$ROOT/stubs/kfx-notifier.settings}")
export KOFAX_LICENSE_DATA=$(readlink -f "${KOFAX_LICENSE_DATA:-$ROOT/stubs/Kofax/KofaxLicenses.txt}")
WORKDIR=$(sed -n 's/^WorkDir=//p' "$KFX_SETTINGS")
export MONO_IOMAP=all
export MONO_EVENTLOG_TYPE=local:${KFX_EVENTLOG:-$WORKDIR/eventlog}

dotnet build "$ROOT/003_WinService/WinService.csproj" -nologo -v q
mkdir -p "$WORKDIR"
cd "$BIN"
csharp -r:WinService.exe "$ROOT/stubs/seed-registry.csx"
rm -f "$WORKDIR/service.lock"
exec mono-service --no-daemon -l:"$WORKDIR/service.lock" WinService.exe
