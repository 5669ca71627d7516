/*
 * Replacement for the avifil32.dll (Video for Windows AVIFile) calls the program records AVI
 * with, handing on to libavformat's avi muxer: a stream for each AVIFileCreateStream with its
 * rate and scale, its codec from the format set on it, each AVIStreamWrite one packet.
 * HRESULTs as on Windows: 0 is success.
 */
#include <libavformat/avformat.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define AVIERR_BADFORMAT 0x80044066u
#define AVIERR_MEMORY    0x80044067u
#define AVIERR_FILEWRITE 0x8004406Cu
#define AVIERR_FILEOPEN  0x8004406Du
#define AVIIF_KEYFRAME   0x10

typedef struct {
    uint32_t biSize;
    int32_t biWidth, biHeight;
    uint16_t biPlanes, biBitCount;
    uint32_t biCompression, biSizeImage;
    int32_t biXPelsPerMeter, biYPelsPerMeter;
    uint32_t biClrUsed, biClrImportant;
} BITMAPINFOHEADER;

#pragma pack(push, 1)
typedef struct {
    uint16_t wFormatTag, nChannels;
    uint32_t nSamplesPerSec, nAvgBytesPerSec;
    uint16_t nBlockAlign, wBitsPerSample, cbSize;
} WAVEFORMATEX;
#pragma pack(pop)

typedef struct {
    uint32_t fccType, fccHandler, dwFlags, dwCaps;
    uint16_t wPriority, wLanguage;
    uint32_t dwScale, dwRate, dwStart, dwLength, dwInitialFrames, dwSuggestedBufferSize, dwQuality, dwSampleSize;
    int32_t rcFrame[4];
    uint32_t dwEditCount, dwFormatChangeCount;
    char szName[64];
} AVISTREAMINFOA;

typedef struct {
    AVFormatContext *oc;
    int started;
} avi_file;

typedef struct {
    avi_file *file;
    AVStream *st;
    AVRational time_base;   /* dwScale / dwRate: the unit of the positions AVIStreamWrite gets */
    uint32_t type;
} avi_stream;

void AVIFileInit(void)
{
}

void AVIFileExit(void)
{
}

/* The file is created at once, as on Windows. */
uint32_t AVIFileOpen(avi_file **ppfile, const char *name, unsigned mode, void *handler)
{
    avi_file *f = av_mallocz(sizeof *f);
    (void)mode, (void)handler;
    *ppfile = NULL;
    if (!f)
        return AVIERR_MEMORY;
    if (avformat_alloc_output_context2(&f->oc, NULL, "avi", name) < 0 ||
        avio_open(&f->oc->pb, name, AVIO_FLAG_WRITE) < 0) {
        avformat_free_context(f->oc);
        av_free(f);
        return AVIERR_FILEOPEN;
    }
    *ppfile = f;
    return 0;
}

uint32_t AVIFileCreateStream(avi_file *f, avi_stream **ppavi, const AVISTREAMINFOA *si)
{
    avi_stream *s = av_mallocz(sizeof *s);
    *ppavi = NULL;
    if (!s || f->started || si->dwScale == 0 || si->dwRate == 0 || !(s->st = avformat_new_stream(f->oc, NULL))) {
        av_free(s);
        return AVIERR_MEMORY;
    }
    s->file = f;
    s->type = si->fccType;
    s->time_base = (AVRational){ si->dwScale, si->dwRate };
    s->st->time_base = s->time_base;
    *ppavi = s;
    return 0;
}

uint32_t AVIStreamSetFormat(avi_stream *s, int pos, const void *format, int size)
{
    AVCodecParameters *par = s->st->codecpar;
    (void)pos;
    if (s->type == MKTAG('v', 'i', 'd', 's') && size >= (int)sizeof(BITMAPINFOHEADER)) {
        const BITMAPINFOHEADER *bih = format;
        const struct AVCodecTag *tags[] = { avformat_get_riff_video_tags(), NULL };
        par->codec_type = AVMEDIA_TYPE_VIDEO;
        par->codec_tag = bih->biCompression;
        par->codec_id = av_codec_get_id(tags, bih->biCompression);
        par->width = bih->biWidth;
        par->height = abs(bih->biHeight);
        par->bits_per_coded_sample = bih->biBitCount;
    } else if (s->type == MKTAG('a', 'u', 'd', 's') && size >= 16) {
        const WAVEFORMATEX *wf = format;
        const struct AVCodecTag *tags[] = { avformat_get_riff_audio_tags(), NULL };
        par->codec_type = AVMEDIA_TYPE_AUDIO;
        par->codec_tag = wf->wFormatTag;
        par->codec_id = av_codec_get_id(tags, wf->wFormatTag);
        par->sample_rate = wf->nSamplesPerSec;
        av_channel_layout_default(&par->ch_layout, wf->nChannels);
        par->block_align = wf->nBlockAlign;
        par->bits_per_coded_sample = wf->wBitsPerSample;
        par->bit_rate = (int64_t)wf->nAvgBytesPerSec * 8;
    } else {
        return AVIERR_BADFORMAT;
    }
    return par->codec_id == AV_CODEC_ID_NONE ? AVIERR_BADFORMAT : 0;
}

/* lStart and lSamples count in the stream's dwScale / dwRate; the header goes out with the first write. */
uint32_t AVIStreamWrite(avi_stream *s, int start, int samples, const void *buf, int len, int flags,
                        void *samples_written, void *bytes_written)
{
    avi_file *f = s->file;
    AVPacket *pkt;
    if (!f->started) {
        if (avformat_write_header(f->oc, NULL) < 0)
            return AVIERR_FILEWRITE;
        f->started = 1;
    }
    if (!(pkt = av_packet_alloc()) || av_new_packet(pkt, len) < 0) {
        av_packet_free(&pkt);
        return AVIERR_MEMORY;
    }
    memcpy(pkt->data, buf, len);
    pkt->stream_index = s->st->index;
    pkt->pts = pkt->dts = start;
    pkt->duration = samples;
    if (flags & AVIIF_KEYFRAME)
        pkt->flags |= AV_PKT_FLAG_KEY;
    av_packet_rescale_ts(pkt, s->time_base, s->st->time_base);
    int ret = av_write_frame(f->oc, pkt);
    av_packet_free(&pkt);
    return ret < 0 ? AVIERR_FILEWRITE : 0;
}

uint32_t AVIStreamRelease(avi_stream *s)
{
    av_free(s);
    return 0;
}

/* Finishes the file: the index and the header's frame counts. */
uint32_t AVIFileRelease(avi_file *f)
{
    uint32_t hr = 0;
    if (!f->started && avformat_write_header(f->oc, NULL) < 0)
        hr = AVIERR_FILEWRITE;
    else if (av_write_trailer(f->oc) < 0)
        hr = AVIERR_FILEWRITE;
    avio_closep(&f->oc->pb);
    avformat_free_context(f->oc);
    av_free(f);
    return hr;
}
