#!/usr/bin/env bash
# Starts the JalsaTor web site on http://127.0.0.1:$PORT/ (and the Daltevo library's example page
# on http://127.0.0.1:$PORT/daltevo/): builds it if needed, makes the folders
# the site writes, runs the first-run init, starts the SQL Server stand-in, Mono's FastCGI host
# (fastcgi-mono-server4, MONO_IOMAP=all) and nginx in front of it, all on 127.0.0.1.
#
#   ./start.sh               start; Ctrl-C stops everything it started
#   ./start.sh --background  start, print the address and return (used by the site's tests)
#   ./start.sh stop          stop what a --background start (with the same PORT) started
#
# Settings (environment):
#   PORT          web port (default 8080)
#   STANDIN_PORT  port of the SQL Server stand-in (default 14330); written into the site's
#                 connection string App_Data/ConnectionStrings.config
#   SMTP_PORT     port of the mail stand-in (default 2525), which writes mail into App_Data/Posta
#   RUN_DIR       folder for the generated nginx config, sockets, pid files and logs
#                 (default .run/<PORT> in the repository)
#   BUILD         0 skips the build check (the site's tests build before they start it)
#   JALSATOR_ADMIN_PASSWORD, JALSATOR_ADMIN_EMAIL  the account "administrator" made on the first
#                 run (default JalsaTor#1, administrator@localhost); see stubs/SqlServerStandIn
# One site root serves one instance at a time: App_Data and the galleries are shared.
set -euo pipefail

ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
SITE=$ROOT/001_JalsaTor/src
PORT=${PORT:-8080}
STANDIN_PORT=${STANDIN_PORT:-14330}
RUN=${RUN_DIR:-$ROOT/.run/$PORT}
SMTP_PORT=${SMTP_PORT:-2525}
STANDIN=$ROOT/stubs/SqlServerStandIn/bin/SqlServerStandIn.exe
SMTP=$ROOT/stubs/SmtpStandIn/bin/SmtpStandIn.exe

# FastCGI applications: "virtual path:physical folder", comma-separated: the site, and the
# Daltevo library's example page (002_Daltevo/example) under /daltevo/.
EXAMPLE=$ROOT/002_Daltevo/example
APPLICATIONS="/:$SITE,/daltevo:$EXAMPLE"

log() { echo "start.sh: $*" >&2; }

wait_for() { # wait_for <what> <seconds> <test command...>
    local what=$1 seconds=$2
    shift 2
    for _ in $(seq $((seconds * 10))); do
        if "$@"; then return 0; fi
        sleep 0.1
    done
    log "$what did not come up; see $RUN/*.log"
    return 1
}

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

stop_all() {
    local name pid
    for name in nginx fastcgi standin smtp; do
        if [ -f "$RUN/$name.pid" ]; then
            pid=$(cat "$RUN/$name.pid")
            # Only a process of this start (its command line names this repository or RUN_DIR).
            if kill -0 "$pid" 2>/dev/null && tr '\0' ' ' < "/proc/$pid/cmdline" | grep -qF -e "$ROOT" -e "$RUN"; then
                kill "$pid" 2>/dev/null || true
                for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
                kill -0 "$pid" 2>/dev/null && kill -9 "$pid" 2>/dev/null || true
            fi
            rm -f "$RUN/$name.pid"
        fi
    done
    rm -f "$RUN/fastcgi.sock"
}

build_if_needed() {
    local stamp=$ROOT/.run/build.stamp
    [ "${BUILD:-1}" = 0 ] && return 0
    if [ -f "$stamp" ] && [ -f "$SITE/bin/JalsaTor.dll" ] && [ -f "$EXAMPLE/bin/Daltevo.dll" ] && [ -f "$STANDIN" ] && [ -f "$SMTP" ] && \
        [ -z "$(find "$ROOT/001_JalsaTor" "$ROOT/002_Daltevo" "$ROOT/stubs" \
            \( -name bin -o -name obj -o -name tests \) -prune -o \
            \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' -o -path '*/Resources/*' \) \
            -newer "$stamp" -print -quit)" ]; then
        return 0
    fi
    log "building JalsaTor.sln"
    dotnet build "$ROOT/JalsaTor.sln" -nologo -v q
    [ -f "$STANDIN" ] || dotnet build "$ROOT/stubs/SqlServerStandIn/SqlServerStandIn.csproj" -nologo -v q
    mkdir -p "$ROOT/.run"
    touch "$stamp"
}

prepare_site() {
    mkdir -p "$SITE/Galerie" "$SITE/GalerieProClanky/DatabazeAut" \
        "$SITE/GalerieProClanky/DatabazeJezdcuSpolujezdcu" "$SITE/App_Data/Posta"
    cat > "$SITE/App_Data/ConnectionStrings.config" <<EOF
<connectionStrings>
  <add name="JalsaTor" providerName="System.Data.SqlClient"
       connectionString="Data Source=127.0.0.1,$STANDIN_PORT;Initial Catalog=JalsaTor;User ID=jalsator;Password=jalsator" />
</connectionStrings>
EOF
    cat > "$SITE/App_Data/Smtp.config" <<EOF
<smtp deliveryMethod="Network" from="wrmotorsport@localhost">
  <network host="127.0.0.1" port="$SMTP_PORT" />
</smtp>
EOF
    # First run: creates App_Data/JalsaTor.sqlite and App_Data/aspnetdb.sqlite when they are
    # missing, with the roles and the account "administrator".
    (cd "$SITE" && MONO_IOMAP=all mono "$STANDIN" --init "$SITE")
}

start_standin() {
    (cd "$SITE" && exec setsid mono "$STANDIN" --port "$STANDIN_PORT" --data "$SITE/App_Data" \
        > "$RUN/standin.log" 2>&1 < /dev/null) &
    echo $! > "$RUN/standin.pid"
    wait_for "the SQL Server stand-in" 30 port_open "$STANDIN_PORT"
}

start_smtp() {
    (exec setsid mono "$SMTP" --port "$SMTP_PORT" --mail "$SITE/App_Data/Posta" \
        > "$RUN/smtp.log" 2>&1 < /dev/null) &
    echo $! > "$RUN/smtp.pid"
    wait_for "the SMTP stand-in" 30 port_open "$SMTP_PORT"
}

start_fastcgi() {
    (cd "$SITE" && MONO_IOMAP=all TMPDIR="$RUN/tmp" exec setsid fastcgi-mono-server4 \
        /applications="$APPLICATIONS" /socket="unix:$RUN/fastcgi.sock" \
        /logfile="$RUN/fastcgi-mono.log" /loglevels=Standard \
        > "$RUN/fastcgi.log" 2>&1 < /dev/null) &
    echo $! > "$RUN/fastcgi.pid"
    wait_for "fastcgi-mono-server4" 60 test -S "$RUN/fastcgi.sock"
}

start_nginx() {
    local user=""
    [ "$(id -u)" = 0 ] && user="user root root;"
    mkdir -p "$RUN/tmp"
    cat > "$RUN/nginx.conf" <<EOF
$user
worker_processes 1;
pid $RUN/nginx.pid.nginx;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    client_max_body_size 16m;
    server {
        listen 127.0.0.1:$PORT;
        server_name 127.0.0.1;
        root $SITE;
        location = / {
            return 302 /Default.aspx;
        }
        # The Daltevo example, the FastCGI application /daltevo (Mono's own redirect of /daltevo
        # would lose the port).
        location ~ ^/daltevo/?\$ {
            return 302 /daltevo/Default.aspx;
        }
        # As under IIS, bin/ and App_Data/ are not served (the site's and the example's).
        location ~* ^/(daltevo/)?(bin|App_Data)(/|$) {
            return 404;
        }
        # Everything else goes to Mono, which also serves the static files and keeps web.config
        # and the sources from the browser.
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$RUN/fastcgi.sock;
        }
    }
}
EOF
    setsid nginx -e "$RUN/nginx-error.log" -p "$RUN" -c "$RUN/nginx.conf" -g "daemon off;" \
        > "$RUN/nginx.log" 2>&1 < /dev/null &
    echo $! > "$RUN/nginx.pid"
    wait_for "nginx" 20 port_open "$PORT"
}

case "${1:-}" in
    stop)
        stop_all
        exit 0
        ;;
    --background|"")
        ;;
    *)
        echo "usage: $0 [--background | stop]" >&2
        exit 2
        ;;
esac

for p in "$PORT" "$STANDIN_PORT" "$SMTP_PORT"; do
    if port_open "$p"; then
        log "port $p is already in use"
        exit 1
    fi
done
mkdir -p "$RUN/tmp"
stop_all
build_if_needed
prepare_site
trap 'stop_all' EXIT
start_standin
start_smtp
start_fastcgi
start_nginx
echo "JalsaTor: http://127.0.0.1:$PORT/Default.aspx"
echo "Daltevo example: http://127.0.0.1:$PORT/daltevo/Default.aspx"

if [ "${1:-}" = --background ]; then
    trap - EXIT
    exit 0
fi
trap 'exit 0' INT TERM
log "Ctrl-C stops it"
while kill -0 "$(cat "$RUN/nginx.pid")" 2>/dev/null && kill -0 "$(cat "$RUN/fastcgi.pid")" 2>/dev/null; do
    sleep 1
done
log "a server stopped; see $RUN/*.log"
exit 1
