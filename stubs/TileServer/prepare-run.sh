#!/bin/bash
# Readies a run of FSRadio against the tile server stand-in (stubs/TileServer), with no change to the program:
# makes the stand-in's local certificate (a local CA and a server certificate naming every tile host) once, maps
# the tile servers' host names to 127.0.0.1 and makes Mono trust that CA for the user whose HOME is given.
# Usage: [HOME=/run/home] stubs/TileServer/prepare-run.sh [NAMESPACE]
#   with NAMESPACE the names go to /etc/netns/NAMESPACE/hosts (that namespace's /etc/hosts under `ip netns exec`),
#   without it to /etc/hosts. Build the solution first; then start `mono stubs/TileServer/bin/Debug/net48/TileServer.exe`
#   (as root, ports 80 and 443) in the same namespace as the program.
set -e
dir=$(cd "$(dirname "$0")" && pwd)
bin=$dir/bin/Debug/net48
certs=$bin/certs
hosts=$(mono "$bin/TileServer.exe" --hosts)

if [ ! -f "$certs/tileserver.pfx" ]; then
    mkdir -p "$certs"
    cd "$certs"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=FSRadio tile server stand-in CA" \
        -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
        -keyout ca.key -out ca.crt 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=tile server stand-in" -keyout server.key -out server.csr 2>/dev/null
    printf 'subjectAltName=%s\nbasicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n' \
        "$(echo "$hosts" | sed 's/^/DNS:/' | paste -sd, -)" > server.ext
    openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 825 -extfile server.ext -out server.crt 2>/dev/null
    # Mono reads PKCS#12 files protected the older way (3DES, SHA-1 MAC).
    openssl pkcs12 -export -inkey server.key -in server.crt -certfile ca.crt -out tileserver.pfx -passout pass: \
        -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
    cd - >/dev/null
fi

if [ -n "$1" ]; then
    file=/etc/netns/$1/hosts
    mkdir -p "/etc/netns/$1"
    [ -f "$file" ] || cp /etc/hosts "$file"
else
    file=/etc/hosts
fi
# Rewritten in place (not replaced), as /etc/hosts may be a mounted file.
kept=$(sed '/# tile server stand-in$/d' "$file")
{ echo "$kept"; echo "$hosts" | sed 's/^/127.0.0.1 /; s/$/ # tile server stand-in/'; } > "$file"

cert-sync --quiet --user "$certs/ca.crt"
echo "Tile hosts mapped in $file; Mono trusts $certs/ca.crt for HOME=$HOME"
