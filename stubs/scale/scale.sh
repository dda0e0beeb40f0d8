#!/usr/bin/env bash
# Stand-in for the serial scale: a socat pty pair whose client end is linked under a serial-port
# name that Mono's SerialPort lists (default /dev/ttyS20), and a feeder on the other end that
# answers each poll with the next reading given (cycling), as the scale does.
# Usage: stubs/scale/scale.sh [port] [reading ...]   e.g. scale.sh /dev/ttyS20 '12.34 kg gr' 'ERR kg gr'

set -eu
port=${1:-/dev/ttyS20}; shift || true
[ $# -gt 0 ] || set -- '12.34 kg gr' '12.50 kg gr'
dir=$(mktemp -d)
socat -d pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$dir/scale" &
for _ in $(seq 50); do [ -e "$dir/scale" ] && [ -e "$port" ] && break; sleep 0.1; done
exec python3 "$(dirname "$0")/feeder.py" "$dir/scale" "$@"
