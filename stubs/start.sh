#!/bin/bash
# Starts NHIFServices.exe here (Linux, Mono, as root) with the stand-ins in stubs/: libhttpapi.so in the
# place of Windows' httpapi.dll, and the PIS stand-in on https://127.0.0.1, which the built program's
# config names as its test host (-t 1). The arguments go to the program; under Xvfb when no DISPLAY is set.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
bash "$root/stubs/build.sh"
dotnet build "$root/NHIFServices.csproj" -nologo -v q
bin=$root/bin/Debug/net48
sed -i 's#key="TestHost" value="[^"]*"#key="TestHost" value="127.0.0.1"#' "$bin/NHIFServices.exe.config"
mono "$root/stubs/pis/bin/Debug/net48/PisStub.exe" "$root/stubs/pis/certs/server.pfx" pis "$root/stubs/pis/data.xml" /var/tmp/pis-files &
trap "kill $!" EXIT
export LD_LIBRARY_PATH="$root/stubs/httpapi${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then
  mono "$bin/NHIFServices.exe" "$@"
else
  xvfb-run -a mono "$bin/NHIFServices.exe" "$@"
fi
