/* Stand-in helpers shared by the native stand-ins in stubs/native (not the vendor's libraries).
 * Devices are simulated from one state folder: $AUDIO_STUB_STATE, or ~/.audio-stubs.
 * Strings from .NET (CharSet.Unicode) arrive as UTF-16. */
#ifndef STUB_COMMON_H
#define STUB_COMMON_H
#include <stdint.h>

#define STUB_LINE 512
#define STUB_MAX_LINES 64
typedef uint16_t wchar16;
typedef char stub_line[STUB_LINE];

/* UTF-16 (len code units, or up to NUL when len < 0) to UTF-8. */
void u16_to_utf8(const wchar16 *s, int len, char *out, int outsz);
/* UTF-8 to UTF-16, writing at most outlen units including the NUL. */
void utf8_to_u16(const char *s, wchar16 *out, int outlen);
/* Path of a file in the state folder. */
void state_path(const char *name, char *out, int outsz);
/* Non-empty, trimmed lines of a state file; returns how many. */
int read_lines(const char *name, stub_line *lines, int max);
int write_lines(const char *name, stub_line *lines, int n);
/* Field k (0-based) of a tab-separated line, or "" when absent. */
void field(const char *line, int k, char *out, int outsz);
/* Devices: the tester's list in file `name` plus the installed drivers of class `cls`. */
int list_devices(const char *name, const char *cls, stub_line *names, int max);

#endif
