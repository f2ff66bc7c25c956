#!/bin/bash
# 构建并启动程序：先启动门户替代服务（127.0.0.1:18080），浏览器与外壳的替代程序放在 PATH 最前，
# MONO_IOMAP=all；没有显示器时在空闲的 Xvfb 显示号上运行（从 :99 往下找，打印出来；截图：DISPLAY=:N import -window root shot.png）。
set -e
cd "$(dirname "$0")"
dotnet build stubs/Portal/Portal.csproj -nologo -v q -clp:ErrorsOnly
dotnet build src/APP.csproj -nologo -v q -clp:ErrorsOnly
export PATH="$PWD/stubs/bin:$PATH" MONO_IOMAP=all
export STUB_CALLS="${STUB_CALLS:-/tmp/stub_calls.log}"
mono stubs/Portal/bin/Debug/net48/Portal.exe 18080 > /tmp/portal.log 2>&1 &
portal=$!
trap 'kill $portal $xvfb 2>/dev/null' EXIT
if [ -z "$DISPLAY" ]; then
    n=99
    while [ -e /tmp/.X11-unix/X$n ]; do n=$((n - 1)); done
    Xvfb :$n -screen 0 1280x800x24 >/dev/null 2>&1 &
    xvfb=$!
    export DISPLAY=:$n
    echo "DISPLAY=:$n"
    sleep 1
fi
cd src/bin/Debug
mono APP.exe "$@"
