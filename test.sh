#!/usr/bin/env bash
# Builds everything and runs all the tests (library and site); ends with "N passed, N failed".
cd "$(dirname "$0")" || exit 1
export MONO_IOMAP=all
dotnet build JalsaTor.sln -nologo -v q || exit 1
log=$(mktemp)
dotnet test JalsaTor.sln --no-build -nologo 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
awk '/(Passed|Failed)! +- Failed:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Failed:") f += $(i+1); if ($i == "Passed:") p += $(i+1) } }
     END { printf "%d passed, %d failed\n", p, f }' "$log"
rm -f "$log"
exit "$rc"
