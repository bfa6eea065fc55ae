#!/usr/bin/env bash
# Installs what is missing, builds everything, runs all tests under Mono; the last line is "N passed, N failed".
set -o pipefail
cd "$(dirname "$0")"
export PATH="$PWD/stubs/Native:$PATH"
source ./tools/setup.sh || exit 1
dotnet build tests/Tests.csproj -nologo -v q -clp:"ErrorsOnly;NoSummary" >&2 || exit 1
out=$(mktemp)
MONO_IOMAP=all dotnet test tests/Tests.csproj --no-build -nologo 2>&1 | tee "$out"
rc=$?
summary=$(grep -E "(Passed|Failed)! +- Failed: +[0-9]+, Passed: +[0-9]+" "$out" | tail -1)
failed=$(sed -E 's/.*Failed: +([0-9]+),.*/\1/' <<<"$summary")
passed=$(sed -E 's/.*Passed: +([0-9]+),.*/\1/' <<<"$summary")
rm -f "$out"
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$rc" -eq 0 ] && [ -n "$summary" ] && [ "${failed:-1}" -eq 0 ]
