#!/bin/bash
# Installs the packages that the Linux data collection runs on the host.
#   cu_deploy.sh -p <password> -c repo               all of them
#   cu_deploy.sh -p <password> -c package -r <name>  one of them
# Exit codes: 0 all installed; 1-65 the number of packages that failed; 66 the EPEL repository
# could not be installed; 80 no sudo rights; 90 wrong number of arguments; 92 no command;
# 93 wrong command; 94 no package; 99 no password (wrong flags); 222 OS not supported.

[ $# -eq 0 ] || [ $(($# % 2)) -ne 0 ] && exit 90
while getopts ":p:c:r:" opt; do
    case $opt in
        p) PASSWORD=$OPTARG ;;
        c) COMMAND=$OPTARG ;;
        r) PACKAGE=$OPTARG ;;
        *) exit 99 ;;
    esac
done
[ -z "$PASSWORD" ] && exit 99
[ -z "$COMMAND" ] && exit 92
[ "$COMMAND" = repo ] || [ "$COMMAND" = package ] || exit 93
[ "$COMMAND" = package ] && [ -z "$PACKAGE" ] && exit 94

as_root() {
    if [ "$(id -u)" -eq 0 ]; then
        "$@"
    else
        printf '%s\n' "$PASSWORD" | sudo -S -p '' "$@"
    fi
}
as_root true 2>/dev/null || exit 80

# The distribution decides the installer and the names of the procps and util-linux packages.
RHEL=$(rpm -E '%{rhel}' 2>/dev/null)
case $RHEL in
    [0-9]*)
        INSTALL="yum -y install"
        case $RHEL in
            6) EXTRA="procps util-linux-ng" ;;
            7) EXTRA="procps-ng util-linux" ;;
        esac
        if [ "$COMMAND" = repo ] && ! rpm -q epel-release >/dev/null 2>&1; then
            as_root yum -y install epel-release >/dev/null || exit 66
        fi
        ;;
    *)
        if [ -f /etc/debian_version ]; then
            INSTALL="env DEBIAN_FRONTEND=noninteractive apt-get -y install"
        elif grep -qi suse /etc/os-release 2>/dev/null; then
            INSTALL="zypper --non-interactive install"
        else
            echo "OS not supported at the moment."
            exit 222
        fi
        ;;
esac

if [ "$COMMAND" = package ]; then
    as_root $INSTALL "$PACKAGE" >/dev/null || exit 1
    exit 0
fi
FAILED=0
for p in bc sed gawk coreutils sysstat net-tools $EXTRA; do
    as_root $INSTALL "$p" >/dev/null || FAILED=$((FAILED + 1))
done
exit $FAILED
