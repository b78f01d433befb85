#!/usr/bin/env bash
# Start of 006 QUAVOVEX.Sign under Xvfb with the stand-ins its start needs, on fixed local ports:
# the EMR database (stubs/SqlServer, 1433), the e-form server (stubs/eFormServer, 8090) and the
# update / site-config server (python3 http.server, 8088, as update_quavovex_sign.txt says) serving
# stubs/UpdateServer plus config/1 (ini USER=1): stubs/UpdateServer/site_config.txt, with the EMR image
# folder TEST_EMR_SERVER_PATH set to EMR/ in the build folder, encrypted by 006's own Crypttxt, and
# 001's AutoUpdate.exe. The program runs through a copy of the runtime named QUAVOVEX.Sign (the name
# 001 looks for to forward a request to it). The stand-ins stop when the program ends.
# Usage, after dotnet build EnterpriseApplications.sln: 006_QUAVOVEXSign/start.sh [launch arguments]
# START=AutoUpdate starts 001 instead, with the request: START=AutoUpdate 006_QUAVOVEXSign/start.sh [request]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
out=$root/006_QUAVOVEXSign/bin/Debug/net48
srv=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; rm -rf "$srv"' EXIT

cp -r "$root/stubs/UpdateServer/config" "$root/stubs/UpdateServer/update_version" "$root/001_AutoUpdate/bin/Debug/net48/AutoUpdate.exe" "$srv/"
sed "s|\"TEST_EMR_SERVER_PATH\":\"[^\"]*\"|\"TEST_EMR_SERVER_PATH\":\"$out/EMR/\"|" "$root/stubs/UpdateServer/site_config.txt" |
csharp -e "var t = System.Reflection.Assembly.LoadFrom(\"$out/QUAVOVEX.Sign.exe\").GetType(\"QUAVOVEX.Sign.Class.Crypttxt\");
  System.IO.File.WriteAllText(\"$srv/config/1\", (string)t.GetMethod(\"DESCrypt\").Invoke(System.Activator.CreateInstance(t),
  new object[] { System.Console.In.ReadToEnd() }));"

mono "$root/stubs/SqlServer/bin/Debug/net48/SqlServer.exe" 1433 "$root/stubs/SqlServer/ginus_schema.sql" "$root/stubs/SqlServer/ginus_seed.sql" >/dev/null & pids+=($!)
mono "$root/stubs/eFormServer/bin/Debug/net48/eFormServer.exe" 8090 >/dev/null & pids+=($!)
python3 -m http.server --bind 127.0.0.1 8088 --directory "$srv" >/dev/null 2>&1 & pids+=($!)
for port in 1433 8090 8088; do
  until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
done

# Config.updateFileNamePath (C:\Program Files (x86)\QUAVOVEX\QUAVOVEX.Sign\update_quavovex_sign.txt):
# Mono maps a path without a slash on open, not on FileInfo.Exists, which finds it under its very name;
# files the code writes there land in the folder C:/Program Files (x86)/QUAVOVEX/QUAVOVEX.Sign.
cd "$out"
mkdir -p 'C:/Program Files (x86)/QUAVOVEX/QUAVOVEX.Sign'
cp update_quavovex_sign.txt 'C:\Program Files (x86)\QUAVOVEX\QUAVOVEX.Sign\update_quavovex_sign.txt'
if [ "${START:-}" = AutoUpdate ]; then
  # 001 beside the program: it updates QUAVOVEX.Sign.exe from update_version/, launches it and ends;
  # the display and the stand-ins stay until the launched program ends
  cp "$root"/001_AutoUpdate/bin/Debug/net48/AutoUpdate.exe* .
  MONO_IOMAP=all xvfb-run -a sh -c 'mono AutoUpdate.exe "$@" && sleep 2 && while pgrep -f "$PWD/QUAVOVEX.Sign.exe" >/dev/null; do sleep 1; done' sh "$@"
else
  cp "$(readlink -f "$(command -v mono)")" QUAVOVEX.Sign
  MONO_IOMAP=all xvfb-run -a ./QUAVOVEX.Sign QUAVOVEX.Sign.exe "$@"
fi
