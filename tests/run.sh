#!/usr/bin/env bash
# The README's test command. As root, it installs vsftpd and OpenSSH when they are missing, creates
# the test user, starts both servers on loopback with their own config unless they already
# listen, exports their settings for the tests, then builds everything and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

export BACKEND_PEER_HOST=${BACKEND_PEER_HOST:-127.0.0.1}
export BACKEND_FTP_PORT=${BACKEND_FTP_PORT:-2121}
export BACKEND_SFTP_PORT=${BACKEND_SFTP_PORT:-2222}
export BACKEND_PEER_USER=${BACKEND_PEER_USER:-backendtest}
export BACKEND_PEER_PASSWORD=${BACKEND_PEER_PASSWORD:-backendtest-pass}
export BACKEND_PEER_ROOT=/home/$BACKEND_PEER_USER
state=${TMPDIR:-/tmp}/backend-peers
mkdir -p "$state" /run/sshd

listening() { (exec 3<>"/dev/tcp/$BACKEND_PEER_HOST/$1") 2>/dev/null; }

if [ ! -x /usr/sbin/vsftpd ] || [ ! -x /usr/sbin/sshd ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q vsftpd openssh-server
fi

id -u "$BACKEND_PEER_USER" >/dev/null 2>&1 || useradd -m -s /bin/sh "$BACKEND_PEER_USER"
echo "$BACKEND_PEER_USER:$BACKEND_PEER_PASSWORD" | chpasswd

if ! listening "$BACKEND_FTP_PORT"; then
  cat > "$state/vsftpd.conf" <<CONF
listen=YES
listen_address=$BACKEND_PEER_HOST
listen_port=$BACKEND_FTP_PORT
background=YES
anonymous_enable=NO
local_enable=YES
write_enable=YES
pasv_address=$BACKEND_PEER_HOST
pasv_min_port=40000
pasv_max_port=40100
seccomp_sandbox=NO
pam_service_name=vsftpd
secure_chroot_dir=/var/run/vsftpd/empty
CONF
  /usr/sbin/vsftpd "$state/vsftpd.conf"
fi

if ! listening "$BACKEND_SFTP_PORT"; then
  [ -f "$state/host_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$state/host_key"
  cat > "$state/sshd_config" <<CONF
Port $BACKEND_SFTP_PORT
ListenAddress $BACKEND_PEER_HOST
HostKey $state/host_key
PidFile $state/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
Subsystem sftp internal-sftp
CONF
  /usr/sbin/sshd -f "$state/sshd_config"
fi

for i in $(seq 50); do
  listening "$BACKEND_FTP_PORT" && listening "$BACKEND_SFTP_PORT" && break
  sleep 0.2
done

dotnet build example
dotnet test tests
