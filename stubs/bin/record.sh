#!/bin/sh
# Shared by the stand-in programs in this folder: appends "NAME ARGS..." as one line to
# $STUB_CALLS (default /tmp/stub_calls.log).
printf '%s %s\n' "$1" "$2" >> "${STUB_CALLS:-/tmp/stub_calls.log}"
