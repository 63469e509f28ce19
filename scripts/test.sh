#!/usr/bin/env bash
# Builds the service, starts it on a fresh database and runs the tests in tests/ against it
# over HTTP; stops the service afterwards.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
bash "$ROOT/scripts/start.sh" stop
rm -rf "$ROOT/.run"
bash "$ROOT/scripts/start.sh"
set +e
dotnet test "$ROOT/tests" -nologo "$@"
rc=$?
bash "$ROOT/scripts/start.sh" stop
exit $rc
