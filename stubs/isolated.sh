#!/usr/bin/env bash
# Stand-in for a private network: runs COMMAND... in a network namespace of its own with only
# loopback (multicast on, 224.0.0.0/4 routed to it, 127.0.0.2 and 127.0.0.3 beside 127.0.0.1),
# so mDNS never leaves this machine. Needs root. Usage: stubs/isolated.sh COMMAND...
set -euo pipefail
ns="welvitec-$$-$RANDOM"
ip netns add "$ns"
trap 'ip netns delete "$ns"' EXIT
ip -n "$ns" link set lo multicast on up
ip -n "$ns" route add 224.0.0.0/4 dev lo
ip -n "$ns" addr add 127.0.0.2/8 dev lo
ip -n "$ns" addr add 127.0.0.3/8 dev lo
status=0
ip netns exec "$ns" "$@" || status=$?
exit "$status"
