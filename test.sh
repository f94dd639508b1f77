#!/usr/bin/env bash
# Builds the solution and runs every test under Mono (see README).
set -e
cd "$(dirname "$0")"
dotnet build Brilator.KMS.DAO.slnx -nologo -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Brilator.KMS.DAO.Tests.dll -noshadow "$@"
