/* Stand-in for the camera library GTMediaFoundationHelperDll (a device: not the vendor's code).
 * Cameras are the names listed in the state file "cameras" plus each installed driver of class
 * Camera (the virtual camera); a camera's id is "cam:" followed by its name. */
#include "stub_common.h"
#include <stdio.h>
#include <string.h>

#define ID_LEN 260

int RegisterGT(const wchar16 *id, int idlen, const wchar16 *key, int keylen) { return 0; }

static int cameras(stub_line *names) { return list_devices("cameras", "Camera", names, STUB_MAX_LINES); }

int GetCameraDeviceCount(void) { stub_line n[STUB_MAX_LINES]; return cameras(n); }

int GetCameraDevices(wchar16 **list, int size)
{
    stub_line names[STUB_MAX_LINES];
    char buf[STUB_LINE + 8];
    int n = cameras(names), i;
    for (i = 0; i < n && i < size; i++) {
        snprintf(buf, sizeof buf, "cam:%s", names[i]);
        utf8_to_u16(buf, list[i], ID_LEN);
    }
    return i;
}

int GetCameraDeviceFriendlyName(const wchar16 *id, int idlen, wchar16 *name, int namelen)
{
    stub_line names[STUB_MAX_LINES];
    char want[STUB_LINE];
    u16_to_utf8(id, idlen, want, sizeof want);
    int n = cameras(names);
    for (int i = 0; i < n; i++) {
        if (strncmp(want, "cam:", 4) == 0 && strcmp(want + 4, names[i]) == 0) {
            utf8_to_u16(names[i], name, namelen);
            return 0;
        }
    }
    return -1;
}
