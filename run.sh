#!/usr/bin/env bash
# Builds Solvabex.Finger and the ERP database stand-in, starts the stand-in on the port of App.config's
# SAM.ERP connection (14330), runs the program once from its output folder, then stops the stand-in.
# The SQL batches the stand-in received are appended to erp-received.sql at the project's root.
set -e
cd "$(dirname "$0")"
dotnet build src/Solvabex.Finger -nologo -v q
dotnet build stubs/ErpServer -nologo -v q
mono stubs/ErpServer/bin/Debug/net48/ErpServer.exe 14330 "$PWD/erp-received.sql" > /dev/null &
erp=$!
trap 'kill $erp' EXIT
sleep 1
cd src/Solvabex.Finger/bin/Debug/net48
mono Solvabex.Finger.exe
