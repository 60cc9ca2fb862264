#!/bin/bash
# Builds the solution and runs the tests (tests/Renvavex.Tests) under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet test Renvavex.sln
