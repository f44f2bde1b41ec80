#!/usr/bin/env bash
# Builds the board stand-in, the solution (ML, IXRORA, the Word stand-in, the tests) and the ML
# example, then runs every test under Mono.
set -eo pipefail
cd "$(dirname "$0")/.."
mkdir -p stubs/board/build
gcc -shared -fPIC -O2 -o stubs/board/build/libboardstub.so stubs/board/board.c -lm
dotnet build IXRORA.sln -nologo -v q
dotnet build ML/example/MLExample.csproj -nologo -v q
export MONO_IOMAP=all
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe" \
    tests/bin/Debug/net48/Tests.dll -noshadow -noappdomain
