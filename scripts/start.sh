#!/usr/bin/env bash
# Starts the service on 127.0.0.1 (`scripts/start.sh`) or stops it (`scripts/start.sh stop`):
# PostgreSQL on 55432 with db/ loaded, the SMTP stand-in on 2525 (mail goes to .run/mail.log),
# the SMS and push stand-in on 8090 (messages go to .run/messages.log),
# fastcgi-mono-server4 on 9001 serving src/, and nginx on 8080 in front of it.
# Everything the run leaves behind stays in .run/.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/.run
PG=/usr/lib/postgresql/15/bin
PGPORT=55432

stop() {
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -p "$RUN/" -s stop 2>/dev/null || true
    for name in fastcgi smtp messaging; do
        [ -f "$RUN/$name.pid" ] && kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
        rm -f "$RUN/$name.pid"
    done
    pkill -f "fastcgi-mono-server4.exe /applications=/:$ROOT/src" 2>/dev/null || true
    [ -f "$RUN/pg/postmaster.pid" ] && runuser -u postgres -- "$PG/pg_ctl" -D "$RUN/pg" -m fast -w stop >/dev/null || true
}

if [ "${1:-}" = stop ]; then
    stop
    exit 0
fi
stop

mkdir -p "$RUN/pgsock" "$RUN/nginx" "$RUN/zoneinfo"
(cd "$ROOT/src" && dotnet build -nologo -v q >"$RUN/build.log" 2>&1) || { grep -E " error " "$RUN/build.log" | sort -u; exit 1; }
mkdir -p "$ROOT"/src/Content/{ProfileImage,WorkOrderDocs,MaintenanceDocs,MaintenanceTaskDocs,ChecklistDocument} "$ROOT/src/ErrorLog"

# PostgreSQL will not run as root: its files belong to the postgres user.
chown postgres "$RUN" "$RUN/pgsock"
if [ ! -f "$RUN/pg/PG_VERSION" ]; then
    runuser -u postgres -- "$PG/initdb" -D "$RUN/pg" -U postgres -A trust >/dev/null
    fresh=1
fi
runuser -u postgres -- "$PG/pg_ctl" -D "$RUN/pg" -l "$RUN/pg.log" -w \
    -o "-p $PGPORT -k $RUN/pgsock -c listen_addresses=127.0.0.1" start >/dev/null
psql_() { psql -h "$RUN/pgsock" -p $PGPORT -U postgres -v ON_ERROR_STOP=1 -q "$@"; }
if [ -n "${fresh:-}" ]; then
    psql_ -c "CREATE ROLE selrenor LOGIN PASSWORD 'selrenor'" -c "CREATE DATABASE selrenor OWNER selrenor"
    for f in "$ROOT/db/schema.sql" "$ROOT/db/seed.sql"; do
        psql_ -U selrenor -d selrenor -f "$f"
    done
fi
for f in "$ROOT"/db/functions/*.sql; do
    [ -f "$f" ] && psql_ -U selrenor -d selrenor -f "$f"
done

python3 -W ignore -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 >>"$RUN/mail.log" 2>&1 &
echo $! >"$RUN/smtp.pid"
python3 "$ROOT/stubs/messaging.py" 8090 "$RUN/messages.log" >>"$RUN/messaging.log" 2>&1 &
echo $! >"$RUN/messaging.pid"

# Common.GetCurrentAESTDateTime asks for the Windows name of Sydney's zone.
for f in /usr/share/zoneinfo/*; do ln -sfn "$f" "$RUN/zoneinfo/"; done
ln -sfn /usr/share/zoneinfo/Australia/Sydney "$RUN/zoneinfo/AUS Eastern Standard Time"
MONO_IOMAP=all TZDIR="$RUN/zoneinfo" setsid fastcgi-mono-server4 /applications=/:"$ROOT/src" \
    /socket=tcp:127.0.0.1:9001 >>"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"

cat >"$RUN/nginx.conf" <<CONF
daemon on;
pid $RUN/nginx.pid;
error_log $RUN/nginx/error.log;
events {}
http {
    access_log $RUN/nginx/access.log;
    client_body_temp_path $RUN/nginx/body;
    fastcgi_temp_path $RUN/nginx/fastcgi;
    proxy_temp_path $RUN/nginx/proxy;
    uwsgi_temp_path $RUN/nginx/uwsgi;
    scgi_temp_path $RUN/nginx/scgi;
    client_max_body_size 50m;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/src;
        location / {
            fastcgi_pass 127.0.0.1:9001;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$RUN/nginx.conf" -p "$RUN/"

# The first request compiles and loads the application.
for i in $(seq 1 180); do
    [ "$(curl -s http://127.0.0.1:8080/api/SelreNor/IsConnected)" = true ] && { echo "started: http://127.0.0.1:8080/api/SelreNor/"; exit 0; }
    sleep 1
done
echo "the service did not answer; see $RUN/fastcgi.log" >&2
exit 1
