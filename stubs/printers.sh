#!/usr/bin/env bash
# The printers and spooler stand in as CUPS with two cups-pdf queues, Office (the default) and
# Label: starts cupsd if it is not running and adds the queues.
set -eu
pgrep -x cupsd > /dev/null || cupsd
for _ in $(seq 50); do lpstat -r > /dev/null 2>&1 && break; sleep 0.1; done
for printer in Office Label; do
    lpadmin -p "$printer" -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_noopt.ppd 2> /dev/null
done
lpoptions -d Office > /dev/null
