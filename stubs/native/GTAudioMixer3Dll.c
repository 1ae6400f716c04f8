/* Stand-in for the audio endpoint library GTAudioMixer3Dll (a device: not the vendor's code).
 * Inputs are the names listed in the state file "microphones" plus each installed driver of
 * class MEDIA (the virtual microphone); outputs are the names in "speakers". An endpoint's id is
 * "in:" or "out:" followed by its name. A converter lists the endpoints of the side it was made
 * for (WaveIn_ inputs, WaveOut_ outputs), whichever function is then handed it. */
#include "stub_common.h"
#include <stdio.h>
#include <stdlib.h>

typedef void (*device_changed)(int index, const wchar16 *id);

int RegisterGT(const wchar16 *id, int idlen, const wchar16 *key, int keylen) { return 0; }

typedef struct { device_changed callback; int input; } converter;

static void *new_converter(int input)
{
    converter *c = calloc(1, sizeof(converter));
    if (c) c->input = input;
    return c;
}

void *WaveIn_NewConverterInstance(void) { return new_converter(1); }
void *WaveOut_NewConverterInstance(void) { return new_converter(0); }
int WaveIn_FreeConverterInstance(void *inst) { free(inst); return 0; }
int WaveOut_FreeConverterInstance(void *inst) { free(inst); return 0; }

int WaveIn_SetDeviceChangedCallback(void *inst, device_changed cb)
{
    if (!inst) return -1;
    ((converter *)inst)->callback = cb;
    return 0;
}
int WaveOut_SetDeviceChangedCallback(void *inst, device_changed cb) { return WaveIn_SetDeviceChangedCallback(inst, cb); }

static int endpoints(int input, stub_line *names)
{
    return input ? list_devices("microphones", "MEDIA", names, STUB_MAX_LINES)
                 : read_lines("speakers", names, STUB_MAX_LINES);
}

static int value(void *inst, int index, wchar16 *id, int idlen, wchar16 *name, int namelen, int *vol, int *enable)
{
    stub_line names[STUB_MAX_LINES];
    char buf[STUB_LINE + 8];
    if (!inst) return -1;
    int input = ((converter *)inst)->input;
    if (index < 0 || index >= endpoints(input, names)) return -2;
    snprintf(buf, sizeof buf, "%s%s", input ? "in:" : "out:", names[index]);
    utf8_to_u16(buf, id, idlen);
    utf8_to_u16(names[index], name, namelen);
    *vol = 100;
    *enable = 1;
    return 0;
}

int WaveIn_GetEndPointCount(void *inst, int type) { stub_line n[STUB_MAX_LINES]; return inst ? endpoints(((converter *)inst)->input, n) : 0; }
int WaveOut_GetEndPointCount(void *inst, int type) { return WaveIn_GetEndPointCount(inst, type); }

int WaveIn_GetEndPointValue(void *inst, int type, int index, wchar16 *id, int idlen, wchar16 *name, int namelen, int *vol, int *enable)
{
    return value(inst, index, id, idlen, name, namelen, vol, enable);
}

int WaveOut_GetEndPointValue(void *inst, int type, int index, wchar16 *id, int idlen, wchar16 *name, int namelen, int *vol, int *enable)
{
    return value(inst, index, id, idlen, name, namelen, vol, enable);
}
