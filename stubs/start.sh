#!/usr/bin/env bash
# Starts the stand-ins in the background on the ports of src/GestorEcomm.json and waits until they answer:
# the store (WooCommerceServer) on 127.0.0.1:5089 and S3 (s3rver, bucket gestorecomm) on 127.0.0.1:4568.
# With a command, runs it and then stops them: stubs/start.sh dotnet test
set -e
aqui=$(cd "$(dirname "$0")" && pwd)
dados=$(mktemp -d)
[ -d "$aqui/node_modules" ] || npm ci --prefix "$aqui" --no-audit --no-fund
dotnet build "$aqui/WooCommerceServer" -v q -nologo
nohup dotnet "$aqui/WooCommerceServer/bin/Debug/net10.0/WooCommerceServer.dll" --urls http://127.0.0.1:5089 > "$dados/loja.log" 2>&1 &
loja=$!
nohup "$aqui/node_modules/.bin/s3rver" -d "$dados" -a 127.0.0.1 -p 4568 --configure-bucket gestorecomm > "$dados/s3.log" 2>&1 &
s3=$!
espera() {
  for i in $(seq 150); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return; sleep 0.2; done
  echo "no answer on port $1: see $dados" >&2; kill $loja $s3; exit 1
}
espera 5089
espera 4568
if [ $# -eq 0 ]; then
  echo "stand-ins answering; logs in $dados; stop them with: kill $loja $s3"
  exit 0
fi
trap 'kill $loja $s3' EXIT
"$@"
