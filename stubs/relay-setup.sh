#!/usr/bin/env bash
# Makes what the relay plug-in looks for, pointing at this machine, and starts both stand-ins
# in the background: the uploader service's key in the registry under MONO_REGISTRY_PATH and
# its UploaderService.config (endpoint http://127.0.0.1:$RELAY_PORT/rest.ashx, version 4.0.2),
# the recorder's queue folder, the relay server on that port with stubs/relay-data.xml (its
# destinations moved to that port, in run/relay-data.xml), and the uploader service on its
# pipe. Run it with `source` so that the variables stay set.
cd "$(dirname "${BASH_SOURCE[0]}")/.."
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$PWD/run/registry}" MONO_IOMAP=all
export RELAY_PORT="${RELAY_PORT:-8765}"
export RELAY_DIRECTORY_SERVICE_URL="http://127.0.0.1:$RELAY_PORT/destinations"
mkdir -p run "/usr/share/ObsaDex/ObsaDex Recorder/QueuedPresentations"
mono stubs/UploaderService/bin/Debug/net48/UploaderService.exe install "http://127.0.0.1:$RELAY_PORT/rest.ashx"
sed "s/127.0.0.1:8765/127.0.0.1:$RELAY_PORT/" stubs/relay-data.xml > run/relay-data.xml
mono stubs/RelayServer/bin/Debug/net48/RelayServer.exe "$RELAY_PORT" run/relay-data.xml run/relay-store > run/relay-server.log 2>&1 &
mono stubs/UploaderService/bin/Debug/net48/UploaderService.exe > run/uploader-service.log 2>&1 &
sleep 2
cd - > /dev/null
