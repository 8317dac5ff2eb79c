#!/usr/bin/env bash
# Starts a stand-in Workplace device for each DEVICE.json: the real nats-server on 127.0.0.N, port
# 4221+N, and stubs/WorkplaceDevice, named after the file, beside it. Then runs COMMAND and ends what
# it started by process id. Meant to run inside stubs/isolated.sh, after dotnet build.
# Usage: stubs/run-with-devices.sh DEVICE.json... -- COMMAND...
set -euo pipefail
device="$(dirname "$0")/WorkplaceDevice/bin/Debug/net10.0/WorkplaceDevice.dll"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true; wait' EXIT
n=0
while [ "$1" != "--" ]; do
  n=$((n + 1)) address="127.0.0.$n" port=$((4221 + n)) ready=$(mktemp)
  nats-server -a "$address" -p "$port" >/dev/null 2>&1 &
  pids+=($!)
  until (: >"/dev/tcp/$address/$port") 2>/dev/null; do sleep 0.1; done
  dotnet "$device" "$(basename "$1" .json)" "$address" "$port" "$1" >"$ready" &
  pids+=($!)
  until [ -s "$ready" ]; do sleep 0.1; done
  rm "$ready"
  shift
done
shift
status=0
"$@" || status=$?
exit "$status"
