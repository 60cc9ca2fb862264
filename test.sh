#!/bin/bash
# Builds the solution, starts a test instance of the program (port 8090, database renvavex_test made anew from
# db/schema.sql; RENVAVEX_PORT, RENVAVEX_FCGI_PORT, RENVAVEX_DB_NAME choose others), runs the tests under Mono and stops
# the instance again, so that no later run meets its servers on those ports.
set -euo pipefail
cd "$(dirname "$0")"
export RENVAVEX_PORT=${RENVAVEX_PORT:-8090} RENVAVEX_FCGI_PORT=${RENVAVEX_FCGI_PORT:-9090} RENVAVEX_DB_NAME=${RENVAVEX_DB_NAME:-renvavex_test}
# MariaDB started as start.sh starts it, so that the test database is dropped even on a machine where it was not running
if ! mysqladmin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 30); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -e "DROP DATABASE IF EXISTS \`$RENVAVEX_DB_NAME\`"
trap 'for f in run/$RENVAVEX_PORT/*.pid; do [ -e "$f" ] && kill "$(cat "$f")" 2>/dev/null; rm -f "$f"; done' EXIT
./start.sh
export RENVAVEX_URL="http://127.0.0.1:$RENVAVEX_PORT/"
export RENVAVEX_DB="Server=127.0.0.1;Port=3306;Database=$RENVAVEX_DB_NAME;User ID=renvavex;Password=renvavex;SslMode=None;Convert Zero Datetime=True;Allow User Variables=True"
dotnet test Renvavex.sln
