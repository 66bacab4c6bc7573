#!/usr/bin/env bash
# Builds if needed, starts the stand-in server (stubs/) on this machine, points the program's
# settings at it through RenrenClicker.local.config beside the program, runs the program and
# stops the stand-in when the program ends. PORT picks the stand-in's port (default 8765).
set -e
cd "$(dirname "$0")"
port=${PORT:-8765}
bin=src/RenrenClicker/bin/Debug/net48
dotnet build -nologo -v q RenrenClicker.slnx
mono stubs/bin/Debug/net48/StubServer.exe "$port" &
stub=$!
trap 'kill $stub' EXIT
url=http://127.0.0.1:$port
cat > $bin/RenrenClicker.local.config <<CONFIG
<appSettings>
  <add key="APIURL" value="$url/api.aspx" />
  <add key="UPDATEFILES" value="$url/update.xml" />
  <add key="LOGINURL" value="$url/PLogin.do" />
  <add key="CITYURL" value="$url/city.aspx" />
  <add key="WEATHERURL" value="$url/weather.aspx" />
</appSettings>
CONFIG
until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
mono $bin/RenrenClicker.exe
