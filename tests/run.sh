#!/usr/bin/env bash
# Builds everything and runs all tests under Xvfb, each run with a registry of its own (Mono keeps
# the registry under $HOME).
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/AUContractManagement.Tests
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
home=$(mktemp -d)
set +e
HOME=$home MONO_IOMAP=all xvfb-run -a mono "$runner" tests/AUContractManagement.Tests/bin/Debug/net48/AUContractManagement.Tests.dll | tee "$home/summary.txt"
rc=${PIPESTATUS[0]}
set -e
# the plain closing line: "N passed, N failed"
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$home/summary.txt" |
	while read -r total errors failed skipped; do
		echo "tests: $((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
	done
exit "$rc"
