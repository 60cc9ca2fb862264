#!/bin/bash
# Starts Renvavex on 127.0.0.1: MariaDB (if not running), the database from db/schema.sql (if missing), the build,
# the stand-ins from stubs/, fastcgi-mono-server4 and nginx. Prints the URL.
#   RENVAVEX_PORT (8080), RENVAVEX_FCGI_PORT (9000), RENVAVEX_DB_NAME (renvavex) choose another instance (the tests use one).
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${RENVAVEX_PORT:-8080}
FCGI_PORT=${RENVAVEX_FCGI_PORT:-9000}
DB_NAME=${RENVAVEX_DB_NAME:-renvavex}
RUN=$ROOT/run/$PORT
mkdir -p "$RUN"

if ! mysqladmin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 30); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
if ! mysql -e "USE \`$DB_NAME\`" 2>/dev/null; then
    mysql -e "CREATE DATABASE \`$DB_NAME\` CHARACTER SET utf8mb4;
        CREATE USER IF NOT EXISTS 'renvavex'@'127.0.0.1' IDENTIFIED BY 'renvavex';
        CREATE USER IF NOT EXISTS 'renvavex'@'localhost' IDENTIFIED BY 'renvavex';
        GRANT ALL ON \`$DB_NAME\`.* TO 'renvavex'@'127.0.0.1';
        GRANT ALL ON \`$DB_NAME\`.* TO 'renvavex'@'localhost';"
    mysql "$DB_NAME" < db/schema.sql
    mysql "$DB_NAME" -e "UPDATE p_allocation SET XmlStr = REPLACE(XmlStr, '127.0.0.1:8080', '127.0.0.1:$PORT'), JsonStr = REPLACE(JsonStr, '127.0.0.1:8080', '127.0.0.1:$PORT')"
fi
# the settings file the program reads, from the settings row (as ChargeClinet/WriteSystemConfig does)
mkdir -p Renvavex.WebUI/Configs
# folders the program writes client logs, scanned credentials and recognition images to (Application_Start makes Uploads/)
mkdir -p Renvavex.WebUI/Log/ClientLog Renvavex.WebUI/Images/Scanning Renvavex.WebUI/Images/Licences
mysql -N -r "$DB_NAME" -e "SELECT XmlStr FROM p_allocation ORDER BY Id LIMIT 1" >Renvavex.WebUI/Configs/SystemConfig.xml
export RENVAVEX_DB="Server=127.0.0.1;Port=3306;Database=$DB_NAME;User ID=renvavex;Password=renvavex;SslMode=None;Convert Zero Datetime=True;Allow User Variables=True"

(dotnet build Renvavex.WebUI/Renvavex.WebUI.csproj -nologo -v q && dotnet build stubs/Hosts/Hosts.csproj -nologo -v q) >"$RUN/build.log" 2>&1 || { cat "$RUN/build.log"; exit 1; }

for f in "$RUN"/*.pid; do
    [ -e "$f" ] && kill "$(cat "$f")" 2>/dev/null || true
    rm -f "$f"
done
sleep 1

nohup mono stubs/Hosts/bin/Debug/net48/Hosts.exe >"$RUN/hosts.log" 2>&1 &
echo $! >"$RUN/hosts.pid"
export MONO_IOMAP=all
# the worker is started again when it ends (an unhandled exception on any thread ends it), as IIS starts a new one;
# TERM to this loop (fastcgi.pid) ends the worker and the loop
keep_worker() {
    set +eu
    trap '' HUP
    trap 'kill $w 2>/dev/null; wait $w; exit' TERM
    while :; do
        fastcgi-mono-server4 /applications=/:"$ROOT/Renvavex.WebUI" /socket=tcp:127.0.0.1:"$FCGI_PORT" >>"$RUN/fastcgi.log" 2>&1 &
        w=$!
        wait $w
        rc=$?
        echo "$(date '+%F %T') fastcgi-mono-server4 ended ($rc), starting it again" >>"$RUN/fastcgi.log"
        sleep 2
    done
}
: >"$RUN/fastcgi.log"
keep_worker </dev/null >/dev/null 2>&1 &
echo $! >"$RUN/fastcgi.pid"
sed -e "s|@ROOT@|$ROOT|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" -e "s|@RUN@|$RUN|g" deploy/nginx.conf >"$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"

for i in $(seq 1 60); do
    [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Login/Index")" = 200 ] && break
    sleep 1
done
echo "Renvavex: http://127.0.0.1:$PORT/"
