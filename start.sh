#!/usr/bin/env bash
# Builds the site and serves it on 127.0.0.1:$PORT under Mono's ASP.NET (FastCGI) behind nginx,
# in the foreground, until stopped.
set -eu
cd "$(dirname "$0")"
port=${PORT:-8080}
fcgi=$((port + 1))
site=$PWD/AutoValidateTest
dotnet build -v q -nologo "$site/AutoValidateTest.csproj"
npm install --prefix "$site" --no-audit --no-fund
tmp=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$tmp"' EXIT
trap 'exit 0' INT TERM
cat > "$tmp/nginx.conf" <<CONF
daemon off;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events {}
http {
  access_log $tmp/access.log;
  client_body_temp_path $tmp/body;
  fastcgi_temp_path $tmp/fastcgi;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi &
nginx -p "$tmp" -e "$tmp/error.log" -c "$tmp/nginx.conf" &
echo "Serving http://127.0.0.1:$port/Default.aspx"
wait
