#!/usr/bin/env bash
# Puts the program's data files where it reads them: \Program Files\gardeNo\, which Mono maps
# onto /Program Files/gardeNo/ with MONO_IOMAP=all. These are the form-definition schema and the
# default forms, each packed as the program opens it: Defaults/<Name>.iwf, an archive holding
# workflow.xml. Also the stand-ins for the device programs the menu starts (stubs/host): the
# control panel on the PATH and the GPS program in \Program Files\Soldebex\.
set -euo pipefail
data="$(cd "$(dirname "$0")" && pwd)/data/Program Files/gardeNo"
target="/Program Files/gardeNo"
mkdir -p "$target/Defaults"
cp "$data/schema.xsd" "$target/"
for form in "$data/Defaults/"*/; do
  python3 -c 'import sys, zipfile
with zipfile.ZipFile(sys.argv[2], "w") as archive: archive.write(sys.argv[1], "workflow.xml")' \
    "$form/workflow.xml" "$target/Defaults/$(basename "$form").iwf"
done
host="$(cd "$(dirname "$0")/.." && pwd)/stubs/host"
install -D -m 755 "$host/ctlpnl.exe" /usr/local/bin/ctlpnl.exe
install -D -m 755 "$host/CppEmbGpsInfo.exe" "/Program Files/Soldebex/CppEmbGpsInfo.exe"
