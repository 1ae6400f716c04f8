/* Stand-in helpers shared by the native stand-ins in stubs/native; see stub_common.h. */
#include "stub_common.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

void u16_to_utf8(const wchar16 *s, int len, char *out, int outsz)
{
    int o = 0;
    for (int i = 0; s && (len < 0 || i < len) && s[i]; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        char b[4]; int n;
        if (c < 0x80) { b[0] = c; n = 1; }
        else if (c < 0x800) { b[0] = 0xC0 | (c >> 6); b[1] = 0x80 | (c & 0x3F); n = 2; }
        else if (c < 0x10000) { b[0] = 0xE0 | (c >> 12); b[1] = 0x80 | ((c >> 6) & 0x3F); b[2] = 0x80 | (c & 0x3F); n = 3; }
        else { b[0] = 0xF0 | (c >> 18); b[1] = 0x80 | ((c >> 12) & 0x3F); b[2] = 0x80 | ((c >> 6) & 0x3F); b[3] = 0x80 | (c & 0x3F); n = 4; }
        if (o + n >= outsz) break;
        memcpy(out + o, b, n);
        o += n;
    }
    if (outsz > 0) out[o] = 0;
}

void utf8_to_u16(const char *s, wchar16 *out, int outlen)
{
    int o = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && o + 1 < outlen) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = ((c & 0x07) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0) { c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = ((c & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (o + 2 >= outlen) break;
            c -= 0x10000;
            out[o++] = 0xD800 + (c >> 10);
            out[o++] = 0xDC00 + (c & 0x3FF);
        } else {
            out[o++] = c;
        }
    }
    if (outlen > 0) out[o] = 0;
}

void state_path(const char *name, char *out, int outsz)
{
    const char *dir = getenv("AUDIO_STUB_STATE");
    char def[STUB_LINE];
    if (!dir || !*dir) {
        snprintf(def, sizeof def, "%s/.audio-stubs", getenv("HOME") ? getenv("HOME") : "/tmp");
        dir = def;
    }
    mkdir(dir, 0755);
    snprintf(out, outsz, "%s/%s", dir, name);
}

int read_lines(const char *name, stub_line *lines, int max)
{
    char path[STUB_LINE * 2];
    state_path(name, path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    int n = 0;
    char buf[STUB_LINE];
    while (n < max && fgets(buf, sizeof buf, f)) {
        char *s = buf, *e = buf + strlen(buf);
        while (*s == ' ' || *s == '\t') s++;
        while (e > s && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ')) *--e = 0;
        if (*s) snprintf(lines[n++], STUB_LINE, "%s", s);
    }
    fclose(f);
    return n;
}

int write_lines(const char *name, stub_line *lines, int n)
{
    char path[STUB_LINE * 2];
    state_path(name, path, sizeof path);
    FILE *f = fopen(path, "w");
    if (!f) return -1;
    for (int i = 0; i < n; i++) fprintf(f, "%s\n", lines[i]);
    fclose(f);
    return 0;
}

void field(const char *line, int k, char *out, int outsz)
{
    const char *s = line;
    for (int i = 0; i < k && s; i++) {
        s = strchr(s, '\t');
        if (s) s++;
    }
    if (!s) { out[0] = 0; return; }
    const char *e = strchr(s, '\t');
    int n = e ? (int)(e - s) : (int)strlen(s);
    if (n >= outsz) n = outsz - 1;
    memcpy(out, s, n);
    out[n] = 0;
}

int list_devices(const char *name, const char *cls, stub_line *names, int max)
{
    int n = read_lines(name, names, max);
    stub_line drivers[STUB_MAX_LINES];
    int d = read_lines("drivers", drivers, STUB_MAX_LINES);
    char c[STUB_LINE];
    for (int i = 0; i < d && n < max; i++) {
        field(drivers[i], 1, c, sizeof c);
        if (strcasecmp(c, cls) == 0) field(drivers[i], 2, names[n++], STUB_LINE);
    }
    return n;
}
