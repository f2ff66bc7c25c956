#!/bin/sh
# Builds the Windows API stand-in (winapi.c) into the libraries Mono loads for
# DllImport("wininet.dll"), ("winmm.dll") and ("kernel32.dll"), in the folder given as $1.
# libwinInet.so is a link for the DllImport("winInet.dll") spelling (Linux names are case-sensitive).
set -e
out="${1:?usage: build.sh OUTPUT_FOLDER}"
src="$(dirname "$0")/winapi.c"
mkdir -p "$out"
for name in wininet winmm kernel32
do
    gcc -shared -fPIC -O2 -Wall -o "$out/lib$name.so" "$src" -ldl
done
ln -sf libwininet.so "$out/libwinInet.so"
