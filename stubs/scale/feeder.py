"""The scale's side of the serial line: every poll (what the client writes, ending in a line
feed) is answered once with the next reading given (such as '12.34 kg gr'), padded to 18 bytes, cycling."""
import itertools, os, sys

fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
readings = itertools.cycle(sys.argv[2:])
buffer = b""
while True:
    buffer += os.read(fd, 64)
    if b"\n" in buffer:
        buffer = b""
        reply = next(readings).rjust(16) + "\r\n"
        os.write(fd, reply.encode("ascii"))
        print("scale: answered %r" % reply, flush=True)
