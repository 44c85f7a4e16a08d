#!/usr/bin/env bash
# Points the chassis driver's registry value IngotLibraryPath at the built IngIO stand-in, in
# Mono's registry (kept under /etc/mono/registry, so it needs root). Build first:
#   dotnet build stubs/IngIO
set -euo pipefail
library="$(cd "$(dirname "$0")" && pwd)/bin/libIngIO.so"
[ -f "$library" ] || { echo "$library is not built; run: dotnet build stubs/IngIO" >&2; exit 1; }
csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Keysight\\RemotePxi\\USBPxi\\CurrentVersion\", \"IngotLibraryPath\", \"$library\");"
echo "IngotLibraryPath = $library"
