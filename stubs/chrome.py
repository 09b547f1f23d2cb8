"""Stand-in for Chrome's part of native messaging: writes the message given as its argument to
standard output as Chrome frames it, a 4-byte little-endian length and then the UTF-8 JSON."""
import struct
import sys

message = sys.argv[1].encode("utf-8")
sys.stdout.buffer.write(struct.pack("<I", len(message)) + message)
