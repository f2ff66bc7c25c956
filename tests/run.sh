#!/bin/bash
# 构建程序、替代件与测试，然后在 Xvfb 下用 Mono 运行全部测试（测试自己启动门户替代服务）。
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/Portal/Portal.csproj -nologo -v q -clp:ErrorsOnly
dotnet build tests/APP.Tests/APP.Tests.csproj -nologo -v q -clp:ErrorsOnly
export PATH="$PWD/stubs/bin:$PATH" MONO_IOMAP=all
export STUB_CALLS="${STUB_CALLS:-/tmp/norlalin-test-calls.log}"
cd tests/APP.Tests/bin/Debug
# Mono 模拟的注册表（开机启动项）放在测试目录里，不与本机其他进程共用
export MONO_REGISTRY_PATH="$PWD/registry"
if [ -n "$DISPLAY" ]; then
    mono APP.Tests.exe "$@"
else
    xvfb-run -a -s "-screen 0 1280x800x24" mono APP.Tests.exe "$@"
fi
