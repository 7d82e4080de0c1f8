#!/usr/bin/env bash
# Builds, starts the terminal stand-in on 127.0.0.1, runs the program from its output folder with
# stubs/ on PATH, and stops the stand-in when the program exits. Arguments (user password), if
# given, make the stand-in ask for that login.
set -e
cd "$(dirname "$0")"
root=$(pwd)
dotnet build -nologo -v q Qi_PC_Tool.csproj
dotnet build -nologo -v q stubs/Terminal/Terminal.csproj
bash stubs/printer.sh
port=$(sed -n 's/.*const int Port = \([0-9]*\);.*/\1/p' src/SDserver.cs)
mono stubs/Terminal/bin/Debug/net48/Terminal.exe 127.0.0.1 "$port" "$@" &
terminal=$!
trap 'kill $terminal' EXIT
cd bin/Debug/net48
PATH="$root/stubs:$PATH" mono Qi_PC_Tool.exe
