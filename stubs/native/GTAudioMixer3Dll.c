/* Stand-in for the audio endpoint library GTAudioMixer3Dll (a device: not the vendor's code).
 * Inputs are the names listed in the state file "microphones" plus each installed driver of
 * class MEDIA (the virtual microphone); outputs are the names in "speakers". An endpoint's id is
 * "in:" or "out:" followed by its name. */
#include "stub_common.h"
#include <stdio.h>
#include <stdlib.h>

typedef void (*device_changed)(int index, const wchar16 *id);

int RegisterGT(const wchar16 *id, int idlen, const wchar16 *key, int keylen) { return 0; }

void *WaveIn_NewConverterInstance(void) { return calloc(1, sizeof(device_changed)); }
void *WaveOut_NewConverterInstance(void) { return calloc(1, sizeof(device_changed)); }
int WaveIn_FreeConverterInstance(void *inst) { free(inst); return 0; }
int WaveOut_FreeConverterInstance(void *inst) { free(inst); return 0; }

int WaveIn_SetDeviceChangedCallback(void *inst, device_changed cb)
{
    if (!inst) return -1;
    *(device_changed *)inst = cb;
    return 0;
}
int WaveOut_SetDeviceChangedCallback(void *inst, device_changed cb) { return WaveIn_SetDeviceChangedCallback(inst, cb); }

static int endpoints(int input, stub_line *names)
{
    return input ? list_devices("microphones", "MEDIA", names, STUB_MAX_LINES)
                 : read_lines("speakers", names, STUB_MAX_LINES);
}

static int value(int input, void *inst, int index, wchar16 *id, int idlen, wchar16 *name, int namelen, int *vol, int *enable)
{
    stub_line names[STUB_MAX_LINES];
    char buf[STUB_LINE + 8];
    if (!inst) return -1;
    if (index < 0 || index >= endpoints(input, names)) return -2;
    snprintf(buf, sizeof buf, "%s%s", input ? "in:" : "out:", names[index]);
    utf8_to_u16(buf, id, idlen);
    utf8_to_u16(names[index], name, namelen);
    *vol = 100;
    *enable = 1;
    return 0;
}

int WaveIn_GetEndPointCount(void *inst, int type) { stub_line n[STUB_MAX_LINES]; return inst ? endpoints(1, n) : 0; }
int WaveOut_GetEndPointCount(void *inst, int type) { stub_line n[STUB_MAX_LINES]; return inst ? endpoints(0, n) : 0; }

int WaveIn_GetEndPointValue(void *inst, int type, int index, wchar16 *id, int idlen, wchar16 *name, int namelen, int *vol, int *enable)
{
    return value(1, inst, index, id, idlen, name, namelen, vol, enable);
}

int WaveOut_GetEndPointValue(void *inst, int type, int index, wchar16 *id, int idlen, wchar16 *name, int namelen, int *vol, int *enable)
{
    return value(0, inst, index, id, idlen, name, namelen, vol, enable);
}
