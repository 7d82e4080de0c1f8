#!/bin/sh
# Stands in for a printer: a CUPS queue, Stand-in, that prints to /dev/null and is the default, so
# the lists' Print (Mono's printing talks to CUPS) has a printer. Starts cupsd when it is not
# running and adds the queue when it is not there yet. Needs cups, and root the first time.
conf=/etc/cups/cups-files.conf
grep -q '^FileDevice Yes' $conf || echo 'FileDevice Yes' >> $conf
pidof cupsd >/dev/null || cupsd
for i in $(seq 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.1; done
lpstat -p Stand-in >/dev/null 2>&1 || { lpadmin -p Stand-in -E -v file:///dev/null -m raw && lpadmin -d Stand-in; }
