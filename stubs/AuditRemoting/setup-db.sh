#!/usr/bin/env bash
# Starts PostgreSQL 15 and loads the audit database of the audit server stand-in
# (database, user and password "audit" on 127.0.0.1). Run as root.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='audit'\"" | grep -q 1 \
    || su postgres -c "psql -c \"CREATE ROLE audit LOGIN PASSWORD 'audit'\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='audit'\"" | grep -q 1 \
    || su postgres -c "createdb -O audit audit"
PGPASSWORD=audit psql -q -h 127.0.0.1 -U audit -d audit -v ON_ERROR_STOP=1 -f "$here/auditdb.sql"
