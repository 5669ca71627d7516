/*
 * Replacement for sraymp4.dll, the MP4 writer the program records with: only the calls it makes,
 * handing on to libavformat's mp4 muxer. The buffers are the board's H.264 units in Annex-B form;
 * SPS and PPS go into the track's avcC, each picture is one sample, an IDR picture a sync sample.
 */
#include <libavformat/avformat.h>
#include <libavutil/bswap.h>
#include <string.h>

typedef struct {
    AVFormatContext *oc;
    int started, finished;
    int64_t time[8];                    /* each track's next timestamp, in its timescale */
    unsigned timescale[8];
    uint8_t *sps[8], *pps[8];           /* the latest parameter sets, start code included */
    int sps_len[8], pps_len[8];
} mp4_writer;

void *mp4_writer_create(void)
{
    mp4_writer *m = av_mallocz(sizeof *m);
    if (m && avformat_alloc_output_context2(&m->oc, NULL, "mp4", NULL) < 0)
        av_freep(&m);
    return m;
}

void *mp4_file_name_ascii(mp4_writer *m, const char *name)
{
    av_freep(&m->oc->url);
    m->oc->url = av_strdup(name);
    if (avio_open(&m->oc->pb, name, AVIO_FLAG_WRITE) < 0)
        return NULL;
    return m;
}

int mp4_video_track_create(mp4_writer *m, uint32_t fourcc, uint32_t timebase, uint32_t default_duration,
                           uint32_t empty_edit_duration, uint32_t width, uint32_t height,
                           uint32_t profile, uint32_t level)
{
    const struct AVCodecTag *tags[] = { avformat_get_mov_video_tags(), NULL };
    AVStream *st;
    (void)default_duration, (void)empty_edit_duration, (void)profile, (void)level;
    if (m->started || m->oc->nb_streams >= 8 || !(st = avformat_new_stream(m->oc, NULL)))
        return -1;
    /* The caller packs the first character into the highest byte; libavformat into the lowest. */
    st->codecpar->codec_type = AVMEDIA_TYPE_VIDEO;
    st->codecpar->codec_id = av_codec_get_id(tags, av_bswap32(fourcc));
    st->codecpar->width = width;
    st->codecpar->height = height;
    st->time_base = (AVRational){ 1, timebase };
    m->timescale[st->index] = timebase;
    return st->index + 1;
}

static void keep(uint8_t **unit, int *unit_len, const uint8_t *buf, int len)
{
    av_free(*unit);
    *unit = av_memdup(buf, len);
    *unit_len = *unit ? len : 0;
}

/* The header is written at the first IDR picture, when every track's avcC can be made. */
static int start(mp4_writer *m)
{
    for (unsigned i = 0; i < m->oc->nb_streams; i++) {
        AVCodecParameters *par = m->oc->streams[i]->codecpar;
        if (!m->sps[i] || !m->pps[i])
            return -1;
        par->extradata = av_mallocz(m->sps_len[i] + m->pps_len[i] + AV_INPUT_BUFFER_PADDING_SIZE);
        if (!par->extradata)
            return -1;
        memcpy(par->extradata, m->sps[i], m->sps_len[i]);
        memcpy(par->extradata + m->sps_len[i], m->pps[i], m->pps_len[i]);
        par->extradata_size = m->sps_len[i] + m->pps_len[i];
    }
    if (avformat_write_header(m->oc, NULL) < 0)
        return -1;
    m->started = 1;
    return 0;
}

void *mp4_write_track(mp4_writer *m, uint32_t trackno, const uint8_t *buf, uint32_t len, uint32_t dur)
{
    int i = (int)trackno - 1;
    int header = len > 3 && buf[2] == 1 ? 3 : 4;
    AVPacket *pkt;
    if (i < 0 || i >= (int)m->oc->nb_streams || len <= (uint32_t)header || m->finished)
        return NULL;
    int type = buf[header] & 0x1f;
    if (type == 7)
        keep(&m->sps[i], &m->sps_len[i], buf, len);
    else if (type == 8)
        keep(&m->pps[i], &m->pps_len[i], buf, len);
    if (type != 1 && type != 5)
        return m;
    if (!m->started && (type != 5 || start(m) < 0))
        return m;
    if (!(pkt = av_packet_alloc()) || av_new_packet(pkt, len) < 0) {
        av_packet_free(&pkt);
        return NULL;
    }
    memcpy(pkt->data, buf, len);
    pkt->stream_index = i;
    pkt->pts = pkt->dts = m->time[i];
    pkt->duration = dur;
    if (type == 5)
        pkt->flags |= AV_PKT_FLAG_KEY;
    av_packet_rescale_ts(pkt, (AVRational){ 1, m->timescale[i] }, m->oc->streams[i]->time_base);
    m->time[i] += dur;
    int ret = av_write_frame(m->oc, pkt);
    av_packet_free(&pkt);
    return ret < 0 ? NULL : m;
}

void *mp4_write_movie(mp4_writer *m)
{
    if (m->finished || (!m->started && avformat_write_header(m->oc, NULL) < 0))
        return NULL;
    m->started = m->finished = 1;
    av_write_trailer(m->oc);
    avio_closep(&m->oc->pb);
    return m;
}

void *mp4_delete(mp4_writer *m)
{
    for (int i = 0; i < 8; i++) {
        av_free(m->sps[i]);
        av_free(m->pps[i]);
    }
    avio_closep(&m->oc->pb);
    avformat_free_context(m->oc);
    av_free(m);
    return NULL;
}
