#!/usr/bin/env bash
# Starts the store API stand-in (stubs/StoreApi, with the sign-in and PayTrace stand-ins) on
# https://localhost:44365 in the background and the storefront (DevServer) on https://localhost:44370.
# Ctrl+C stops both. Sign-ins and sign-outs appear in the stand-in's log.
set -euo pipefail
cd "$(dirname "$0")"
dotnet dev-certs https >/dev/null 2>&1 || dotnet dev-certs https
dotnet build CaltaBex.sln
dotnet run --no-build --project stubs/StoreApi/StoreApi.csproj &
stub=$!
trap 'kill "$stub" 2>/dev/null || true' EXIT
until curl -ksf https://localhost:44365/.well-known/openid-configuration >/dev/null; do
    kill -0 "$stub" 2>/dev/null || { echo "The store API stand-in did not start" >&2; exit 1; }
    sleep 1
done
echo "Open https://localhost:44370"
# The seeded sign-in e-mails: the "email" fields of the seed's webLogins list (one login a line).
emails=$(awk '/"webLogins"/,/\]/' stubs/StoreApi/seed.json | grep -o '"email": *"[^"]*"' | cut -d'"' -f4 | paste -sd, - | sed 's/,/, /g')
echo "Sign-in e-mails: $emails (the multi-factor code appears in the store API stand-in's log)"
dotnet run --no-build --project src/CaltaBex.csproj --launch-profile CaltaBex
