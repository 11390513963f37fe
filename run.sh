#!/usr/bin/env bash
# Installs what the game needs from Debian's packages, builds it and its tests, then
#   ./run.sh test          runs the tests under Xvfb
#   ./run.sh start         starts the game (under Xvfb where there is no display)
#   ./run.sh start-pad     starts it with the gamepad stand-in, fed from standard input
set -euo pipefail
cd "$(dirname "$0")"

packages="xvfb xauth libgl1-mesa-dri fontconfig libsdl2-2.0-0 libopenal-dev libfreeimage-dev libfreetype-dev fonts-dejavu-core ffmpeg"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

# The content builder runs audio through mgcb-ffmpeg and mgcb-ffprobe: point them at Debian's.
mkdir -p .tools
ln -sf "$(command -v ffmpeg)" .tools/mgcb-ffmpeg
ln -sf "$(command -v ffprobe)" .tools/mgcb-ffprobe
export PATH="$PWD/.tools:$PATH"
# OpenAL Soft's null device stands in for a sound device in the tests and where there is none.
if [ "${1:-test}" = test ] || [ ! -d /dev/snd ]; then export ALSOFT_DRIVERS=null; fi

display() { if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a -s "-screen 0 1280x720x24" "$@"; fi; }

case "${1:-test}" in
    test)
        display dotnet test tests/Tests.csproj ;;
    start)
        dotnet build src/Game.csproj -v q -nologo
        display dotnet src/bin/Debug/net10.0/Game.dll ;;
    start-pad)
        dotnet build src/Game.csproj -v q -nologo
        dotnet build stubs/GamePad/GamePad.csproj -v q -nologo
        DOTNET_STARTUP_HOOKS="$PWD/stubs/GamePad/bin/Debug/net10.0/GamePad.dll" display dotnet src/bin/Debug/net10.0/Game.dll ;;
esac
