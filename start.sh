#!/usr/bin/env bash
# Loads the audit database, builds, starts fastcgi-mono-server4 and nginx, and prints the URL.
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
bash stubs/AuditRemoting/setup-db.sh
dotnet build WebAuditReport.sln
pkill -f "fastcgi-mono-server4.*$root/src" || true
[ -f /tmp/webauditreport-nginx.pid ] && nginx -c /tmp/webauditreport-nginx.conf -s stop 2>/dev/null || true
export MONO_IOMAP=all MONO_TRACE_LISTENER=Console.Error  # ErrorPage.Log writes to the trace
nohup fastcgi-mono-server4 "/applications=/:$root/src/" /socket=tcp:127.0.0.1:9000 > /tmp/webauditreport-fastcgi.log 2>&1 &
sed "s|@ROOT@|$root/src|" host/nginx.conf > /tmp/webauditreport-nginx.conf
nginx -c /tmp/webauditreport-nginx.conf
echo "WebAuditReport: http://127.0.0.1:8080/WebAuditReport/Default.aspx"
