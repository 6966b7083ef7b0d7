#!/bin/bash
# Builds what the stand-ins in stubs/ need: libhttpapi.so (gcc), the PIS stand-in (dotnet) and,
# once, its certificates (openssl): certs/server.pfx for HTTPS and certs/client.pfx, a client
# certificate that signs requests in tests and runs. Both .pfx files have the password "pis".
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o httpapi/libhttpapi.so httpapi/httpapi.c
dotnet build pis/PisStub.csproj -nologo -v q
mkdir -p pis/certs
for name in server client; do
  [ -f pis/certs/$name.pfx ] && continue
  usage=serverAuth; cn=127.0.0.1
  [ $name = client ] && usage=clientAuth && cn="Test Pharmacy"
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=$cn" -addext "extendedKeyUsage=$usage" \
    -keyout pis/certs/$name.key -out pis/certs/$name.crt 2>/dev/null
  openssl pkcs12 -export -in pis/certs/$name.crt -inkey pis/certs/$name.key -out pis/certs/$name.pfx -passout pass:pis \
    -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
done
