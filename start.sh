#!/usr/bin/env bash
# Starts the program: installs what is missing, builds if needed, runs the player (console commands on stdin).
set -e
cd "$(dirname "$0")"
export PATH="$PWD/stubs/Native:$PATH"
source ./tools/setup.sh
MONO_IOMAP=all exec mono --debug stubs/Player/bin/Debug/Player.exe "$@"
