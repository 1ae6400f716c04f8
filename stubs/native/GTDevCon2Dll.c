/* Stand-in for the driver installer library GTDevCon2Dll (a device: not the vendor's code).
 * Installed drivers are lines "hardware id<TAB>class<TAB>device name" in the state file
 * "drivers"; the class and device name come from the INF's Class= and DeviceName= lines. */
#include "stub_common.h"
#include <stdio.h>
#include <string.h>
#include <strings.h>

int RegisterGT(const wchar16 *id, int idlen, const wchar16 *key, int keylen) { return 0; }

int GTGetInstalledDeviceCount(const wchar16 *hwid, int len)
{
    char id[STUB_LINE], f[STUB_LINE];
    u16_to_utf8(hwid, len, id, sizeof id);
    stub_line lines[STUB_MAX_LINES];
    int n = read_lines("drivers", lines, STUB_MAX_LINES), count = 0;
    for (int i = 0; i < n; i++) {
        field(lines[i], 0, f, sizeof f);
        if (strcasecmp(f, id) == 0) count++;
    }
    return count;
}

int GTRemoveDriver(const wchar16 *hwid, int len)
{
    char id[STUB_LINE], f[STUB_LINE];
    u16_to_utf8(hwid, len, id, sizeof id);
    stub_line lines[STUB_MAX_LINES];
    int n = read_lines("drivers", lines, STUB_MAX_LINES), kept = 0;
    for (int i = 0; i < n; i++) {
        field(lines[i], 0, f, sizeof f);
        if (strcasecmp(f, id) != 0) memcpy(lines[kept++], lines[i], STUB_LINE);
    }
    if (kept == n) return 1; /* nothing installed under this id */
    return write_lines("drivers", lines, kept) == 0 ? 0 : 5;
}

int GTInstallDriver(const wchar16 *hwid, int len, const wchar16 *inf, int inflen)
{
    char id[STUB_LINE], path[STUB_LINE * 2], buf[STUB_LINE], cls[STUB_LINE] = "", name[STUB_LINE] = "";
    u16_to_utf8(hwid, len, id, sizeof id);
    u16_to_utf8(inf, inflen, path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f) return 2; /* the INF file is missing */
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        if (strncasecmp(buf, "Class=", 6) == 0) snprintf(cls, sizeof cls, "%s", buf + 6);
        if (strncasecmp(buf, "DeviceName=", 11) == 0) snprintf(name, sizeof name, "%s", buf + 11);
    }
    fclose(f);
    if (!*name || !*cls) return 3; /* the INF names no device */
    if (GTGetInstalledDeviceCount(hwid, len) > 0) GTRemoveDriver(hwid, len);
    stub_line lines[STUB_MAX_LINES];
    int n = read_lines("drivers", lines, STUB_MAX_LINES - 1);
    snprintf(lines[n++], STUB_LINE, "%s\t%s\t%s", id, cls, name);
    return write_lines("drivers", lines, n) == 0 ? 0 : 5;
}
