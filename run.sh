#!/usr/bin/env bash
# Builds the site, then serves src/ on http://127.0.0.1:$PORT/ (default 8080) with Mono's FastCGI server
# (on 127.0.0.1:$FCGI_PORT, default PORT+1) behind nginx, both in the foreground; stops both when it ends.
set -e
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-$((port + 1))}
dotnet build "$root/src" -nologo -v q
tmp=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$tmp"' EXIT
trap 'exit 0' INT TERM
cat > "$tmp/nginx.conf" <<CONF
pid $tmp/nginx.pid;
error_log stderr;
events {}
http {
  access_log off;
  client_body_temp_path $tmp/body;
  fastcgi_temp_path $tmp/fastcgi;
  proxy_temp_path $tmp/proxy;
  uwsgi_temp_path $tmp/uwsgi;
  scgi_temp_path $tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root/src;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi_port;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:$fcgi_port &
nginx -p "$tmp" -c "$tmp/nginx.conf" -e stderr -g 'daemon off;' &
echo "HttpCompMgr on http://127.0.0.1:$port/Default.aspx"
wait -n
