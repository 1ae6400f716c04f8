/* Stand-in for the virtual camera library GTVirtualCameraDll (a device: not the vendor's code).
 * A manager goes created -> Init -> Open -> Start and back through Stop -> Close -> Uninit ->
 * Free; a call out of that order returns 1. Open checks its sources: a video file (mode 2) and a
 * sound file (mode 2) must exist, and a microphone (mode 1) must be an input endpoint of the
 * stand-ins' state folder (id "in:<name>"). While running, each preview read gives a new frame
 * of the opened size and a video progress callback, each audio read new levels and an audio
 * progress callback; Stop calls both completion callbacks. */
#include "stub_common.h"
#include <math.h>
#include <stdio.h>
#include <string.h>

typedef void (*progress_cb)(int status, long long current, long long total);
typedef void (*complete_cb)(int status);

enum { CREATED, INITIALIZED, OPENED, STARTED };

typedef struct {
    int used, state, device, camera, capture, mouse, width, height;
    long long frames, blocks, pts;
    int video_effect, sound_effect;
    progress_cb video_progress, audio_progress;
    complete_cb video_complete, audio_complete;
} manager;

#define MAX_MANAGERS 16
static manager managers[MAX_MANAGERS];

/* A handle is a slot number plus one, so a stale or foreign handle is refused, not followed. */
static manager *get(void *handle)
{
    long i = (long)handle - 1;
    return i >= 0 && i < MAX_MANAGERS && managers[i].used ? &managers[i] : NULL;
}

int RegisterGT(const wchar16 *id, int idlen, const wchar16 *key, int keylen) { return 0; }

void *NewCameraManagerInstance(int device, int camera)
{
    for (long i = 0; i < MAX_MANAGERS; i++) {
        if (!managers[i].used) {
            memset(&managers[i], 0, sizeof(manager));
            managers[i].used = 1;
            managers[i].device = device;
            managers[i].camera = camera;
            return (void *)(i + 1);
        }
    }
    return NULL;
}

int FreeCameraManagerInstance(void *h)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != CREATED) return 1;
    m->used = 0;
    return 0;
}

#define SETTER(name, type, field) \
    int name(void *h, type value) { manager *m = get(h); if (!m) return -1; m->field = value; return 0; }
SETTER(SetCallbackOnVideoTransferProgress, progress_cb, video_progress)
SETTER(SetCallbackOnAudioTransferProgress, progress_cb, audio_progress)
SETTER(SetCallbackOnVideoTransferComplete, complete_cb, video_complete)
SETTER(SetCallbackOnAudioTransferComplete, complete_cb, audio_complete)
SETTER(SetScreenRecorderParameterCaptureType, int, capture)
SETTER(SetScreenRecorderParameterIsRecordMouse, int, mouse)
SETTER(SetVideoParameterAdjustmentPTS, long long, pts)

int SetAudioParameterEnableSoundEffect(void *h, int enabled, const wchar16 *effect)
{
    manager *m = get(h);
    if (!m) return -1;
    m->sound_effect = enabled;
    return 0;
}

int SetVideoParameterEnableVideoEffect(void *h, int enabled, const wchar16 *effect)
{
    manager *m = get(h);
    if (!m) return -1;
    m->video_effect = enabled;
    return 0;
}

static int step(void *h, int from, int to)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != from) return 1;
    m->state = to;
    return 0;
}

int Init(void *h) { return step(h, CREATED, INITIALIZED); }
int Uninit(void *h) { return step(h, INITIALIZED, CREATED); }
int Close(void *h) { return step(h, OPENED, INITIALIZED); }

static int file_exists(const wchar16 *name)
{
    char path[STUB_LINE];
    u16_to_utf8(name, -1, path, sizeof path);
    FILE *f = *path ? fopen(path, "r") : NULL;
    if (f) fclose(f);
    return f != NULL;
}

static int endpoint_exists(const wchar16 *id)
{
    char want[STUB_LINE];
    stub_line names[STUB_MAX_LINES];
    u16_to_utf8(id, -1, want, sizeof want);
    int n = list_devices("microphones", "MEDIA", names, STUB_MAX_LINES);
    for (int i = 0; i < n; i++)
        if (strncmp(want, "in:", 3) == 0 && strcmp(want + 3, names[i]) == 0) return 1;
    return 0;
}

int Open(void *h, const wchar16 *video, int video_mode, const wchar16 *audio, int audio_mode)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != INITIALIZED) return 1;
    if (video_mode == 2 && !file_exists(video)) return 2;          /* no such video file */
    if (audio_mode == 2 ? !file_exists(audio) : !endpoint_exists(audio)) return 3; /* no sound source */
    m->state = OPENED;
    return 0;
}

int Start(void *h, double x, double y, double width, double height)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != OPENED) return 1;
    m->width = width > 0 ? (int)width : 1280;
    m->height = height > 0 ? (int)height : 720;
    m->frames = m->blocks = 0;
    m->state = STARTED;
    return 0;
}

int Stop(void *h)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != STARTED) return 1;
    m->state = OPENED;
    if (m->video_complete) m->video_complete(0);
    if (m->audio_complete) m->audio_complete(0);
    return 0;
}

/* A frame of moving colour bands, different for every frame. */
int ReadPreviewImageData(void *h, int *width, int *height, int *stride, unsigned char *buffer, int size)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != STARTED) return 1;
    *width = m->width;
    *height = m->height;
    *stride = m->width * 4;
    m->frames++;
    for (int y = 0; y < m->height; y++) {
        for (int x = 0; x < m->width; x++) {
            long o = ((long)y * m->width + x) * 4;
            if (o + 4 > size) return 0;
            buffer[o] = (unsigned char)(x + m->frames * 4);
            buffer[o + 1] = (unsigned char)(y + m->frames * 2);
            buffer[o + 2] = (unsigned char)(m->frames * 8);
            buffer[o + 3] = 255;
        }
    }
    if (m->video_progress) m->video_progress((int)m->frames, m->frames, 0);
    return 0;
}

/* Levels between 0 and 1 that move from read to read. */
int ReadAudioDisplayData(void *h, double *buffer, int count)
{
    manager *m = get(h);
    if (!m) return -1;
    if (m->state != STARTED) return 1;
    m->blocks++;
    for (int i = 0; i < count; i++)
        buffer[i] = 0.5 + 0.5 * sin((i + m->blocks) * 0.4);
    if (m->audio_progress) m->audio_progress((int)m->blocks, m->blocks, 0);
    return 0;
}

int GetVideoTransferStatus(void *h) { manager *m = get(h); return m && m->state == STARTED ? 1 : 0; }
int GetAudioTransferStatus(void *h) { manager *m = get(h); return m && m->state == STARTED ? 1 : 0; }

int ClearVirtualDeviceBuffer(void) { return 0; }
