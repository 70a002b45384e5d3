#!/bin/bash
# Stand-in for the host product's installation: builds the Notepad stand-in (stubs/notepad.exe)
# and stubs/bin/InstallHost.exe, then creates the sample tariff and interface databases in the
# data folder and writes the registry settings that point the program at them.
# Usage: bash stubs/install-host.sh [data folder]   (default: $HOME/host-data)
set -e
here="$(cd "$(dirname "$0")" && pwd)"
src="$here/../src"
data="${1:-$HOME/host-data}"
mkdir -p "$here/bin"
mcs -nologo -out:"$here/bin/notepad.exe" -target:winexe -r:System.Windows.Forms.dll -r:System.Drawing.dll "$here/notepad.cs"
# Mono starts a managed .exe found on PATH as "mono notepad.exe ...", with the bare name, which
# only works from the exe's own folder; so stubs/notepad.exe is a script that runs the real one.
printf '#!/bin/sh\nexec mono "$(dirname "$0")/bin/notepad.exe" "$@"\n' > "$here/notepad.exe"
chmod +x "$here/notepad.exe"
mcs -nologo -out:"$here/bin/InstallHost.exe" -r:Mono.Data.Sqlite.dll -r:System.Data.dll \
    "$here/InstallHost.cs" "$src/ProductAttributes.cs"
mono "$here/bin/InstallHost.exe" "$data" "$src/AUCMManager/Regimes/TariffSchema.sql" "$src/AUCMManager/Forecast/InterfaceSchema.sql"
