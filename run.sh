#!/usr/bin/env bash
# Cyrivik Office Cloud: build, test and run under Mono.
#   bash run.sh test                                 install what is missing, build, run the tests
#   bash run.sh start word|excel|powerpoint [FILE]   the add-in in the stand-in Office host
#   bash run.sh service                              the stand-in Cyrivik service, in the foreground
#   bash run.sh example USER PASSWORD                the API core example against the stand-in service
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
PORT=8090
BIN=bin/Debug/net48

# The code joins paths with backslashes; Mono maps them. The API core's event log goes to files.
export MONO_IOMAP=all
export MONO_EVENTLOG_TYPE="local:$HOME/.cyrivik/eventlog"
# The stand-in of the native ldmsinst.dll, where Mono looks for DllImport("ldmsinst.dll").
export LD_LIBRARY_PATH="$ROOT/stubs/ldmsinst/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

STARTED=()
cleanup() { for pid in "${STARTED[@]}"; do kill "$pid" 2>/dev/null || true; done; }
trap cleanup EXIT

install() {
    local missing=()
    for pkg in mono-devel libgdiplus xvfb gcc; do
        dpkg -s "$pkg" >/dev/null 2>&1 || missing+=("$pkg")
    done
    if [ ${#missing[@]} -gt 0 ]; then
        local sudo=""
        [ "$(id -u)" -eq 0 ] || sudo=sudo
        $sudo apt-get update
        DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y "${missing[@]}"
    fi
}

display() {
    if [ -z "${DISPLAY:-}" ]; then
        local n=99
        while [ -e "/tmp/.X$n-lock" ]; do n=$((n + 1)); done
        export DISPLAY=":$n"
        Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 &
        STARTED+=($!)
        sleep 1
    fi
}

build() {
    mkdir -p "$ROOT/stubs/ldmsinst/bin"
    gcc -shared -fPIC -O2 -o "$ROOT/stubs/ldmsinst/bin/libldmsinst.so" "$ROOT/stubs/ldmsinst/ldmsinst.c"
    dotnet build "$ROOT/CyrivikOfficeCloud.sln" -nologo -v q "$@"
}

service_background() {
    (cd "$ROOT/stubs/CyrivikService/$BIN" && exec mono CyrivikService.exe "$PORT") &
    STARTED+=($!)
    for _ in $(seq 50); do
        (echo >"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && return 0
        sleep 0.2
    done
    echo "The stand-in service did not start on port $PORT." >&2
    exit 1
}

case "${1:-}" in
    test)
        install
        display
        build
        dotnet test "$ROOT/CyrivikOfficeCloud.sln" --no-build -nologo
        ;;
    start)
        case "${2:-}" in word|excel|powerpoint) ;; *) echo "usage: bash run.sh start word|excel|powerpoint [FILE]" >&2; exit 2 ;; esac
        file=()
        [ -n "${3:-}" ] && file=("$(realpath -m "$3")")
        display
        build
        service_background
        mono "$ROOT/stubs/OfficeHost/$BIN/OfficeHost.exe" "$2" "${file[@]}"
        ;;
    service)
        build
        cd "$ROOT/stubs/CyrivikService/$BIN"
        exec mono CyrivikService.exe "$PORT"
        ;;
    example)
        [ $# -eq 3 ] || { echo "usage: bash run.sh example USER PASSWORD" >&2; exit 2; }
        build
        service_background
        mono "$ROOT/examples/ApiExample/$BIN/ApiExample.exe" "$2" "$3"
        ;;
    *)
        sed -n '2,6p' "$0"
        exit 2
        ;;
esac
