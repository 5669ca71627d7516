/*
 * Stand-in for s819.dll, the driver of the 819 capture board (16 channels a board), for running
 * the program without the board. It is not a driver: the YUV preview draws nothing, the primary
 * H.264 stream replays a sample file made by the Makefile, the audio stream is a 500 Hz tone
 * (8000 Hz, 16-bit mono, 20 ms a buffer), and motion flags are a block of cells that moves.
 * The number of boards is the environment variable S819_BOARDS (default 1).
 * Each start and stop of a stream or of motion flags, and each SetMode, is logged on stderr.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { ECODE_OK = 0, ECODE_ILLEGAL_CHAN = 5, ECODE_INVALID_HCNODE = 10, ECODE_DATA_TIMEOUT = 15,
       ECODE_START_STRM = 18 };
enum { FTYPE_SPS = 1, FTYPE_PPS = 2, FTYPE_IFRAME = 3, FTYPE_PFRAME = 4 };
enum { TVS_PAL, TVS_NTSC };
enum { RES_QCIF, RES_CIF, RES_D1 };
enum { STREAM_H264_PRI, STREAM_H264_SEC, STREAM_JPEG, STREAM_YUV, STREAM_AUDIO, STREAM_MV };
#define SMASK(t) (1 << (t))
#define CHANS_PER_BOARD 16
#define MAX_BOARDS 16
#define MAX_CHANS (MAX_BOARDS * CHANS_PER_BOARD)
#define AUDIO_SAMPLES 160

typedef struct { int tvs, bright, contrast, saturation, hue, sharpness, reserved[8]; } CHAN_MODE;
typedef struct { int resolution, fps, gopSize, brCtrl, bitrate, reserved[8]; } STREAM_MODE_H264;
typedef struct { int resolution, fps, qp, reserved[8]; } STREAM_MODE_JPEG;
typedef struct { int resolution, fps; void *hwnd; int reserved[8]; } STREAM_MODE_YUV;
typedef struct {
    CHAN_MODE cMode;
    STREAM_MODE_H264 psMode, ssMode;
    STREAM_MODE_JPEG jsMode;
    STREAM_MODE_YUV usMode;
    int ctrl;
    int reserved[32];
} S819_CHAN;

typedef struct {
    int chan, stream;
    unsigned char *buf;
    int length;
    uint32_t FrameNumber, PresentationTime;
    void *Reserved;
    uint32_t ftype;
    int reserved[8];
} BUFFER;

typedef struct { uint32_t lTimeStamp; unsigned char odddata[128], evendata[128]; } MVFLAG_DATA;
typedef void (*MVFlagCallback)(uint32_t nCh, MVFLAG_DATA *pdata, void *pContext);

typedef struct node {
    struct node *next;
    int chan;                   /* board-wide, from 1 */
    int attached, running;
    unsigned char *sample;      /* the H.264 stream replayed while STREAM_H264_PRI runs */
    long size, pos;
    uint32_t frames;
    struct timespec due;        /* when the next picture is handed out */
    struct timespec audio_due;  /* when the next audio buffer is handed out */
    uint32_t samples;
    pthread_t mvthread;
    int mvrunning;
} node;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static node *nodes;
static S819_CHAN modes[MAX_CHANS + 1];
static unsigned int sensitivity[MAX_CHANS + 1] = { [0 ... MAX_CHANS] = 3 };
static MVFlagCallback mvcallback;
static void *mvcontext;

static void add_ns(struct timespec *t, long ns)
{
    t->tv_nsec += ns;
    t->tv_sec += t->tv_nsec / 1000000000L;
    t->tv_nsec %= 1000000000L;
}

static int before(const struct timespec *a, const struct timespec *b)
{
    return a->tv_sec < b->tv_sec || (a->tv_sec == b->tv_sec && a->tv_nsec < b->tv_nsec);
}

/* Mono's signals to threads that run managed code cut sleeps short, so sleeps go to a deadline. */
static void sleep_until(const struct timespec *t)
{
    while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, t, NULL) == EINTR)
        ;
}

static void sleep_ms(long ms)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    add_ns(&t, ms * 1000000L);
    sleep_until(&t);
}

static int boards(void)
{
    const char *s = getenv("S819_BOARDS");
    int n = s ? atoi(s) : 1;
    return n < 0 ? 0 : n > MAX_BOARDS ? MAX_BOARDS : n;
}

static int valid_chan(int chan)
{
    return chan >= 1 && chan <= boards() * CHANS_PER_BOARD;
}

static const char *stream_names(int mask)
{
    static const char *names[] = { "H.264 primary", "H.264 secondary", "JPEG", "YUV preview", "audio", "motion" };
    static __thread char text[128];
    text[0] = 0;
    for (int i = 0; i <= STREAM_MV; i++)
        if (mask & SMASK(i))
            snprintf(text + strlen(text), sizeof text - strlen(text), "%s%s", text[0] ? ", " : "", names[i]);
    return text;
}

static void log_chan(int chan, const char *what)
{
    fprintf(stderr, "s819: board %d channel %d (%d): %s\n", (chan - 1) / CHANS_PER_BOARD + 1,
            (chan - 1) % CHANS_PER_BOARD + 1, chan, what);
}

int S819_Enumerate(int *nChans)
{
    *nChans = boards() * CHANS_PER_BOARD;
    return ECODE_OK;
}

int S819_SetMode(int chan, S819_CHAN *mode)
{
    static const char *res[] = { "QCIF", "CIF", "D1" };
    char text[256];
    if (chan == 0) {
        memset(mode, 0, sizeof *mode);
        mode->cMode.tvs = TVS_NTSC;
        mode->cMode.bright = 128;
        mode->cMode.contrast = 100;
        mode->cMode.hue = 128;
        mode->cMode.saturation = 128;
        mode->psMode = (STREAM_MODE_H264){ .resolution = RES_D1, .fps = 30, .gopSize = 30, .brCtrl = 1, .bitrate = 2000 };
        mode->ssMode = (STREAM_MODE_H264){ .resolution = RES_CIF, .fps = 30, .gopSize = 30, .brCtrl = 1, .bitrate = 512 };
        mode->jsMode = (STREAM_MODE_JPEG){ .resolution = RES_CIF, .fps = 30, .qp = 50 };
        mode->usMode.resolution = RES_CIF;
        mode->usMode.fps = 30;
        return ECODE_OK;
    }
    if (!valid_chan(chan))
        return ECODE_ILLEGAL_CHAN;
    pthread_mutex_lock(&lock);
    modes[chan] = *mode;
    pthread_mutex_unlock(&lock);
    snprintf(text, sizeof text, "SetMode %s %s, brightness %d, contrast %d, hue %d, saturation %d, GOP %d, bitrate %d, %d fps",
             mode->cMode.tvs == TVS_PAL ? "PAL" : "NTSC",
             mode->psMode.resolution >= RES_QCIF && mode->psMode.resolution <= RES_D1 ? res[mode->psMode.resolution] : "?",
             mode->cMode.bright, mode->cMode.contrast, mode->cMode.hue, mode->cMode.saturation,
             mode->psMode.gopSize, mode->psMode.bitrate, mode->psMode.fps);
    log_chan(chan, text);
    return ECODE_OK;
}

void *S819_CreateCnode(void)
{
    node *n = calloc(1, sizeof *n);
    if (!n)
        return NULL;
    pthread_mutex_lock(&lock);
    n->next = nodes;
    nodes = n;
    pthread_mutex_unlock(&lock);
    return n;
}

static int known(node *n)
{
    for (node *p = nodes; p; p = p->next)
        if (p == n)
            return 1;
    return 0;
}

int S819_AttachStreams(node *n, int chan, int streams)
{
    if (!valid_chan(chan))
        return ECODE_ILLEGAL_CHAN;
    pthread_mutex_lock(&lock);
    int ok = known(n);
    if (ok) {
        n->chan = chan;
        n->attached = streams;
    }
    pthread_mutex_unlock(&lock);
    return ok ? ECODE_OK : ECODE_INVALID_HCNODE;
}

/* Reads the sample for the channel's standard and resolution, from beside this library. */
static unsigned char *load_sample(int chan, long *size)
{
    static const int sizes[2][3][2] = { { { 176, 144 }, { 352, 288 }, { 704, 576 } },
                                        { { 176, 120 }, { 352, 240 }, { 704, 480 } } };
    Dl_info info;
    char path[4096];
    const char *dir = ".";
    int len = 1;
    int tvs = modes[chan].cMode.tvs == TVS_PAL ? TVS_PAL : TVS_NTSC;
    int res = modes[chan].psMode.resolution;
    if (res < RES_QCIF || res > RES_D1)
        res = RES_D1;
    if (dladdr((void *)load_sample, &info) && strrchr(info.dli_fname, '/')) {
        dir = info.dli_fname;
        len = (int)(strrchr(dir, '/') - dir);
    }
    snprintf(path, sizeof path, "%.*s/sample_%dx%d.h264", len, dir, sizes[tvs][res][0], sizes[tvs][res][1]);
    FILE *f = fopen(path, "rb");
    unsigned char *data = NULL;
    if (f && fseek(f, 0, SEEK_END) == 0 && (*size = ftell(f)) > 0 && (data = malloc(*size))) {
        rewind(f);
        if (fread(data, 1, *size, f) != (size_t)*size) {
            free(data);
            data = NULL;
        }
    }
    if (f)
        fclose(f);
    if (!data)
        fprintf(stderr, "s819: can't read %s\n", path);
    return data;
}

static int set_running(node *n, int streams, int on)
{
    char text[160];
    pthread_mutex_lock(&lock);
    if (!known(n)) {
        pthread_mutex_unlock(&lock);
        return ECODE_INVALID_HCNODE;
    }
    int changed = (on ? streams & n->attached & ~n->running : streams & n->running);
    int ret = ECODE_OK;
    if (on && (changed & SMASK(STREAM_H264_PRI))) {
        free(n->sample);
        n->sample = load_sample(n->chan, &n->size);
        n->pos = 0;
        n->frames = 0;
        clock_gettime(CLOCK_MONOTONIC, &n->due);
        if (!n->sample) {
            changed &= ~SMASK(STREAM_H264_PRI);
            ret = ECODE_START_STRM;
        }
    }
    if (on && (changed & SMASK(STREAM_AUDIO))) {
        n->samples = 0;
        clock_gettime(CLOCK_MONOTONIC, &n->audio_due);
    }
    if (on)
        n->running |= changed;
    else
        n->running &= ~changed;
    int chan = n->chan;
    pthread_mutex_unlock(&lock);
    if (changed) {
        snprintf(text, sizeof text, "%s %s", on ? "start" : "stop", stream_names(changed));
        log_chan(chan, text);
    }
    return ret;
}

/* Stream calls carry the channel within the board; the node already knows it. */
int S819_StartStreams(node *n, int chan, int streams)
{
    (void)chan;
    return set_running(n, streams, 1);
}

int S819_StopStreams(node *n, int chan, int streams)
{
    (void)chan;
    return set_running(n, streams, 0);
}

int S819_StartAll(node *n)
{
    return set_running(n, ~0, 1);
}

int S819_StopAll(node *n)
{
    return set_running(n, ~0, 0);
}

/* The next NAL unit of the sample, start code included; the sample starts again at its end. */
static void next_unit(node *n, long *start, long *end)
{
    const unsigned char *d = n->sample;
    long i = n->pos;
    if (i >= n->size)
        i = 0;
    *start = i;
    for (i += 3; i + 3 <= n->size; i++)
        if (d[i] == 0 && d[i + 1] == 0 && d[i + 2] == 1) {
            if (d[i - 1] == 0)
                i--;
            break;
        }
    *end = i + 3 <= n->size ? i : n->size;
    n->pos = *end;
}

int S819_WaitBuffer(node *n, BUFFER *buf)
{
    pthread_mutex_lock(&lock);
    if (!known(n)) {
        pthread_mutex_unlock(&lock);
        return ECODE_INVALID_HCNODE;
    }
    int video = n->running & SMASK(STREAM_H264_PRI), audio = n->running & SMASK(STREAM_AUDIO);
    if (!video && !audio) {
        pthread_mutex_unlock(&lock);
        sleep_ms(100);
        return ECODE_DATA_TIMEOUT;
    }
    if (!video || (audio && before(&n->audio_due, &n->due))) {
        struct timespec due = n->audio_due;
        memset(buf, 0, sizeof *buf);
        buf->chan = n->chan;
        buf->stream = STREAM_AUDIO;
        buf->length = AUDIO_SAMPLES * 2;
        buf->buf = malloc(buf->length);
        for (int i = 0; i < AUDIO_SAMPLES; i++) {
            int16_t v = (n->samples + i) / 8 % 2 ? 4000 : -4000;
            buf->buf[2 * i] = v & 0xff;
            buf->buf[2 * i + 1] = (v >> 8) & 0xff;
        }
        buf->PresentationTime = n->samples / 8;
        n->samples += AUDIO_SAMPLES;
        add_ns(&n->audio_due, AUDIO_SAMPLES * 1000000000L / 8000);
        pthread_mutex_unlock(&lock);
        sleep_until(&due);
        return ECODE_OK;
    }
    long start, end;
    next_unit(n, &start, &end);
    const unsigned char *d = n->sample + start;
    int header = d[2] == 1 ? 3 : 4;
    int type = end - start > header ? d[header] & 0x1f : 0;
    int fps = modes[n->chan].psMode.fps > 0 ? modes[n->chan].psMode.fps : 30;
    memset(buf, 0, sizeof *buf);
    buf->chan = n->chan;
    buf->stream = STREAM_H264_PRI;
    buf->length = (int)(end - start);
    buf->buf = malloc(buf->length);
    memcpy(buf->buf, d, buf->length);
    buf->ftype = type == 7 ? FTYPE_SPS : type == 8 ? FTYPE_PPS : type == 5 ? FTYPE_IFRAME : FTYPE_PFRAME;
    buf->FrameNumber = n->frames;
    buf->PresentationTime = (uint32_t)(n->frames * 1000ULL / fps);
    struct timespec due = n->due;
    /* Parameter sets come out with the picture that follows them, so only pictures take a frame time. */
    if (type != 7 && type != 8) {
        n->frames++;
        add_ns(&n->due, 1000000000L / fps);
    }
    pthread_mutex_unlock(&lock);
    if (type != 7 && type != 8)
        sleep_until(&due);
    return ECODE_OK;
}

int S819_ReleaseBuffer(BUFFER *buf)
{
    free(buf->buf);
    buf->buf = NULL;
    return ECODE_OK;
}

int S819_RegMVFlagCB(MVFlagCallback cb, void *context)
{
    pthread_mutex_lock(&lock);
    mvcallback = cb;
    mvcontext = context;
    pthread_mutex_unlock(&lock);
    return ECODE_OK;
}

/* A 3 x 2 block of flagged cells that moves one cell a call over the 16 x 12 grid. */
static void *mvflag_thread(void *arg)
{
    node *n = arg;
    MVFLAG_DATA data;
    for (uint32_t tick = 0;; tick++) {
        pthread_mutex_lock(&lock);
        int running = n->mvrunning;
        MVFlagCallback cb = mvcallback;
        void *context = mvcontext;
        uint32_t nch = (uint32_t)(n->chan - 1) % CHANS_PER_BOARD;
        pthread_mutex_unlock(&lock);
        if (!running)
            break;
        memset(&data, 0, sizeof data);
        data.lTimeStamp = tick;
        int col = tick % 14, row = (tick / 14) % 11;
        for (int r = row; r < row + 2; r++)
            for (int c = col; c < col + 3; c++)
                data.evendata[r * 2 + c / 8] |= 1 << (c % 8);
        if (cb)
            cb(nch, &data, context);
        sleep_ms(250);
    }
    return NULL;
}

int S819_StartMVFlag(node *n)
{
    pthread_mutex_lock(&lock);
    if (!known(n) || n->mvrunning) {
        pthread_mutex_unlock(&lock);
        return known(n) ? ECODE_OK : ECODE_INVALID_HCNODE;
    }
    n->mvrunning = 1;
    int chan = n->chan;
    pthread_create(&n->mvthread, NULL, mvflag_thread, n);
    pthread_mutex_unlock(&lock);
    log_chan(chan, "start motion flags");
    return ECODE_OK;
}

int S819_StopMVFlag(node *n)
{
    pthread_mutex_lock(&lock);
    int was = known(n) && n->mvrunning;
    if (was)
        n->mvrunning = 0;
    int chan = was ? n->chan : 0;
    pthread_mutex_unlock(&lock);
    if (!was)
        return ECODE_OK;
    pthread_join(n->mvthread, NULL);
    log_chan(chan, "stop motion flags");
    return ECODE_OK;
}

int S819_DetachStreams(node *n)
{
    S819_StopAll(n);
    pthread_mutex_lock(&lock);
    if (known(n))
        n->attached = 0;
    pthread_mutex_unlock(&lock);
    return ECODE_OK;
}

int S819_DeleteCnode(node *n)
{
    S819_StopMVFlag(n);
    S819_StopAll(n);
    pthread_mutex_lock(&lock);
    for (node **p = &nodes; *p; p = &(*p)->next)
        if (*p == n) {
            *p = n->next;
            free(n->sample);
            free(n);
            break;
        }
    pthread_mutex_unlock(&lock);
    return ECODE_OK;
}

int S819_Close(void)
{
    while (nodes)
        S819_DeleteCnode(nodes);
    return ECODE_OK;
}

int S819_GetMotionSensitivity(int chan, unsigned int *mvsens)
{
    if (!valid_chan(chan))
        return ECODE_ILLEGAL_CHAN;
    pthread_mutex_lock(&lock);
    *mvsens = sensitivity[chan];
    pthread_mutex_unlock(&lock);
    return ECODE_OK;
}

int S819_SetMotionSensitivity(int chan, unsigned int mvsens)
{
    if (!valid_chan(chan))
        return ECODE_ILLEGAL_CHAN;
    pthread_mutex_lock(&lock);
    sensitivity[chan] = mvsens;
    pthread_mutex_unlock(&lock);
    return ECODE_OK;
}

int S819_GetSignalStatus(int chan, int *signal, int *vidsys)
{
    if (!valid_chan(chan))
        return ECODE_ILLEGAL_CHAN;
    pthread_mutex_lock(&lock);
    *signal = 0;
    *vidsys = modes[chan].cMode.tvs == TVS_PAL ? 1 : 0;
    pthread_mutex_unlock(&lock);
    return ECODE_OK;
}
