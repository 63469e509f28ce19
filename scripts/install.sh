#!/usr/bin/env bash
# Installs the Debian packages the service runs on: Mono with its FastCGI server, nginx,
# PostgreSQL 15 and Python 3 (its smtpd module is the SMTP stand-in).
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update -q || true
apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light postgresql-15 python3 curl
