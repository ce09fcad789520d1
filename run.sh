#!/usr/bin/env bash
# ./run.sh        builds the site, makes its database if missing, starts the SMTP stand-in,
#                 fastcgi-mono-server4 and nginx on 127.0.0.1:$SITE_PORT (default 8080) and leaves them running.
# ./run.sh stop   stops what it started.
# ./run.sh test   the same start on a fresh database, runs the tests against it, then stops it all.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
run=$root/.run
port=${SITE_PORT:-8080}
fcgi_port=${FCGI_PORT:-9091}
smtp_port=2525 # the port that src/Web.config names

stop() {
    for pid in "$run"/*.pid; do
        [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
        rm -f "$pid"
    done
}

if [ "${1:-}" = stop ]; then
    stop
    exit 0
fi
stop
mkdir -p "$run/tmp" "$run/mail"
if [ "${1:-}" = test ]; then
    trap stop EXIT
    rm -f src/App_Data/site.db "$run"/mail/*
fi

dotnet build src/WEBDotNETApp.csproj -v q -nologo
[ -f src/App_Data/site.db ] || sqlite3 src/App_Data/site.db < src/App_Data/schema.sql

if [ ! -f "$run/smtp.pem" ]; then
    # cert-sync makes Mono's user store hold just this certificate; a subject of its own keeps it from
    # taking the file name of the one it replaces (Mono's store names files by subject).
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost/OU=stand-in $(date +%s%N)" -addext subjectAltName=DNS:localhost \
        -keyout "$run/smtp.key" -out "$run/smtp.pem" 2>/dev/null
    cert-sync --user "$run/smtp.pem" > /dev/null
fi
/usr/bin/python3 stubs/smtp_stub.py "$smtp_port" "$run/mail" "$run/smtp.pem" "$run/smtp.key" > "$run/smtp.log" 2>&1 &
echo $! > "$run/smtp.pid"

fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:"$fcgi_port" > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/tmp/body;
    fastcgi_temp_path $run/tmp/fastcgi;
    proxy_temp_path $run/tmp/proxy;
    uwsgi_temp_path $run/tmp/uwsgi;
    scgi_temp_path $run/tmp/scgi;
    server {
        listen 127.0.0.1:$port;
        root $root/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
CONF
nginx -c "$run/nginx.conf"

for _ in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$port/Home/About" && break
    sleep 1
done
curl -sf -o /dev/null "http://127.0.0.1:$port/Home/About" || { echo "the site did not start: see $run/fastcgi.log" >&2; exit 1; }
echo "site: http://127.0.0.1:$port/"

if [ "${1:-}" = test ]; then
    status=0
    SITE_URL="http://127.0.0.1:$port" SITE_DB="$root/src/App_Data/site.db" MAIL_DIR="$run/mail" dotnet test tests | tee "$run/test.log" || status=$?
    sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/tests: \2 passed, \1 failed/p' "$run/test.log"
    exit $status
fi
