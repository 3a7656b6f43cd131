#!/usr/bin/env bash
# Builds the library, the example and the tests, then runs the tests under Mono and Xvfb.
set -eu
cd "$(dirname "$0")/.."
dotnet build example/Example.csproj
dotnet build tests/Tests.csproj
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
timeout 900 xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Debug/net48/CardTestLibrary.Tests.dll -noshadow
