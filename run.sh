#!/usr/bin/env bash
# Builds Re3ayaApp, creates its database afresh and serves the site on http://127.0.0.1:8080/
# (fastcgi-mono-server4 behind nginx, PostgreSQL in SQL Server's place), with the push and SMS
# stand-in of stubs/PushSmsServer, which records what it receives in .build/push-sms.log.
#   ./run.sh start   serve until stopped (Ctrl-C)
#   ./run.sh test    run the tests under tests/ against the started site, stop it, and print
#                    "N passed, N failed"
# What is missing on the machine (Debian packages, the browser libraries) is installed first.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
B=$ROOT/.build
export MONO_IOMAP=all
DB=re3aya
mkdir -p "$B"

install_packages() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
  command -v nginx >/dev/null || need+=(nginx)
  ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1 || need+=(postgresql)
  command -v npm >/dev/null || need+=(npm)
  if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
  fi
}

# The browser libraries come from the npm registry into the paths that the bundle classes name.
install_client_libraries() {
  local n=$B/npm/node_modules s=$ROOT/src
  if [ ! -d "$n/devextreme" ]; then
    npm install --prefix "$B/npm" --no-save --no-package-lock --ignore-scripts --silent \
      devextreme@20.2.9 devextreme-aspnet-data@2.8.6 jquery@3.5.1 globalize@1.6.0 cldrjs@0.5.5
  fi
  mkdir -p "$s/Scripts/cldr" "$s/Scripts/globalize" "$s/Scripts/aspnet" "$s/Content" "$s/assets/global/plugins"
  cp "$n/jquery/dist/jquery.min.js" "$s/assets/global/plugins/jquery.min.js"
  cp "$n/cldrjs/dist/cldr.js" "$s/Scripts/cldr.js"
  cp "$n/cldrjs/dist/cldr/"{event,supplemental,unresolved}.js "$s/Scripts/cldr/"
  cp "$n/globalize/dist/globalize.js" "$s/Scripts/globalize.js"
  cp "$n/globalize/dist/globalize/"{message,number,currency,date}.js "$s/Scripts/globalize/"
  cp "$n/devextreme/dist/js/dx.all.js" "$s/Scripts/dx.all.js"
  cp "$n/devextreme-aspnet-data/js/dx.aspnet.data.js" "$s/Scripts/aspnet/dx.aspnet.data.js"
  cp "$n/devextreme-aspnet-data/js/dx.aspnet.data.js" "$s/Scripts/dx.aspnet.data.js"
  cp "$n/devextreme/dist/css/"{dx.common.css,dx.light.compact.css,dx.material.purple.light.css} "$s/Content/"
  cp -r "$n/devextreme/dist/css/icons" "$n/devextreme/dist/css/fonts" "$s/Content/"
}

build() {
  dotnet build "$ROOT/src/Re3ayaApp.csproj" -nologo -v q -clp:ErrorsOnly
  dotnet build "$ROOT/stubs/PushSmsServer/PushSmsServer.csproj" -nologo -v q -clp:ErrorsOnly
}

start_database() {
  if ! pg_lsclusters -h 2>/dev/null | grep -q online; then
    local v; v=$(ls /usr/lib/postgresql | sort -n | tail -1)
    pg_lsclusters -h | grep -q . || pg_createcluster "$v" main >/dev/null
    pg_ctlcluster "$(pg_lsclusters -h | awk 'NR==1{print $1}')" main start
  fi
  su postgres -c "psql -qtAc \"SELECT 1 FROM pg_roles WHERE rolname='re3aya'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"CREATE ROLE re3aya LOGIN SUPERUSER PASSWORD 're3aya'\""
  export PGPASSWORD=re3aya
  psql -h 127.0.0.1 -U re3aya -d postgres -qc "DROP DATABASE IF EXISTS $DB WITH (FORCE)"
  psql -h 127.0.0.1 -U re3aya -d postgres -qc "CREATE DATABASE $DB"
  psql -h 127.0.0.1 -U re3aya -d $DB -q -v ON_ERROR_STOP=1 -f "$ROOT/src/App_Data/Re3ayaDB.sql" >/dev/null
}

start_site() {
  stop_site
  mkdir -p "$B/nginx"
  cat > "$B/nginx.conf" <<EOF
user root;
worker_processes 1;
pid $B/nginx/nginx.pid;
error_log $B/nginx/error.log;
events { worker_connections 256; }
http {
  access_log off;
  client_max_body_size 50m;
  client_body_temp_path $B/nginx/body;
  fastcgi_temp_path $B/nginx/fastcgi;
  proxy_temp_path $B/nginx/proxy;
  uwsgi_temp_path $B/nginx/uwsgi;
  scgi_temp_path $B/nginx/scgi;
  server {
    listen 127.0.0.1:8080;
    root $ROOT/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_index Index.aspx;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_read_timeout 300;
      fastcgi_pass unix:$B/fastcgi.sock;
    }
  }
}
EOF
  # The stand-in for the push service and the SMS gateway (Web.config's FirebasePushUrl, SmsGatewayUrl)
  # records what it receives in $B/push-sms.log.
  mono "$ROOT/stubs/PushSmsServer/bin/Debug/net48/PushSmsServer.exe" http://127.0.0.1:8095/ "$B/push-sms.log" \
    >"$B/push-sms.out" 2>&1 &
  echo $! > "$B/push-sms.pid"
  rm -f "$B/fastcgi.sock"
  fastcgi-mono-server4 /applications=/:"$ROOT/src/" /socket=unix:"$B/fastcgi.sock" \
    /logfile="$B/fastcgi.log" /loglevels=Error >"$B/fastcgi.out" 2>&1 &
  echo $! > "$B/fastcgi.pid"
  nginx -c "$B/nginx.conf"
  # The first request compiles the site; wait until it answers.
  for _ in $(seq 1 120); do
    case $(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:8080/Login") in
      000|502|504) sleep 1 ;;
      *) return 0 ;;
    esac
  done
  echo "the site did not start; see $B/fastcgi.out" >&2
  return 1
}

stop_site() {
  [ -f "$B/nginx/nginx.pid" ] && nginx -c "$B/nginx.conf" -s stop 2>/dev/null || true
  local f
  for f in fastcgi push-sms; do
    if [ -f "$B/$f.pid" ]; then kill "$(cat "$B/$f.pid")" 2>/dev/null || true; rm -f "$B/$f.pid"; fi
  done
  pkill -f 'fastcgi-mono-server4.exe /applications=/:'"$ROOT" 2>/dev/null || true
  for _ in $(seq 1 30); do
    pgrep -f 'fastcgi-mono-server4.exe /applications=/:'"$ROOT" >/dev/null || break
    sleep 1
  done
}

run_tests() {
  dotnet build "$ROOT/tests/Re3ayaApp.Tests.csproj" -nologo -v q -clp:ErrorsOnly
  local runner; runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
  local out=$B/tests.txt rc=0
  mono "$runner" "$ROOT/tests/bin/Re3ayaApp.Tests.dll" -noshadow -noappdomain | tee "$out" || rc=$?
  local total failed skipped
  total=$(sed -n 's/.*Total: \([0-9]*\).*/\1/p' "$out" | tail -1)
  failed=$(sed -n 's/.*Failed: \([0-9]*\).*/\1/p' "$out" | tail -1)
  skipped=$(sed -n 's/.*Skipped: \([0-9]*\).*/\1/p' "$out" | tail -1)
  total=${total:-0}; failed=${failed:-0}; skipped=${skipped:-0}
  echo "$((total - failed - skipped)) passed, $failed failed"
  [ "$rc" -eq 0 ] && [ "$total" -gt 0 ]
}

case "${1:-}" in
  start|test) ;;
  *) echo "usage: ./run.sh start|test" >&2; exit 2 ;;
esac
install_packages
install_client_libraries
build
start_database
trap stop_site EXIT
start_site
if [ "$1" = start ]; then
  echo "serving http://127.0.0.1:8080/ (Ctrl-C stops)"
  wait "$(cat "$B/fastcgi.pid")"
else
  run_tests
fi
