#!/usr/bin/env bash
# Starts the shop web application on 127.0.0.1:8090 (http://127.0.0.1:8090/inshop/scripts/shop.aspx):
# copies the build output into inshop/bin, then runs fastcgi-mono-server4 (application /inshop on
# 127.0.0.1:9011) and nginx with its own configuration; both stop together (Ctrl+C or SIGTERM).
# nginx hides inshop/bin (config.xml holds the connection string) as IIS does. Run files (nginx.conf,
# pid, logs) go to $SITE_RUN_DIR (default /tmp/inshop-site).
set -euo pipefail
site=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$site")
app="$site/inshop"
run=${SITE_RUN_DIR:-/tmp/inshop-site}
build="${SITE_BUILD:-$root/bin/Release/net48}"

if [ ! -f "$build/Quaretix.InShop.dll" ]; then
  echo "missing $build/Quaretix.InShop.dll: build first (dotnet build InShop.slnx -c Release)" >&2
  exit 1
fi
cp "$build"/*.dll "$app/bin/"
mkdir -p "$app/Logs" "$run/body" "$run/fastcgi" "$run/proxy"

cat > "$run/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  server {
    listen 127.0.0.1:8090;
    root $site;
    location ~* ^/inshop/bin/ {
      return 404;
    }
    location / {
      fastcgi_pass 127.0.0.1:9011;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/inshop:"$app/" /socket=tcp:127.0.0.1:9011 > "$run/fastcgi.log" 2>&1 &
fastcgi=$!
nginx -c "$run/nginx.conf" &
web=$!
trap 'kill $web $fastcgi 2>/dev/null; wait' INT TERM EXIT
echo "shop: http://127.0.0.1:8090/inshop/scripts/shop.aspx (logs in $run)"
wait -n $web $fastcgi
