#!/usr/bin/env bash
# Starts the storefront (DevServer) on https://localhost:44370.
set -euo pipefail
cd "$(dirname "$0")"
dotnet dev-certs https >/dev/null 2>&1 || dotnet dev-certs https
dotnet build CaltaBex.sln
echo "Open https://localhost:44370"
exec dotnet run --no-build --project src/CaltaBex.csproj --launch-profile CaltaBex
