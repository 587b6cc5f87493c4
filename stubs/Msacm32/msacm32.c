/* Stands in for Windows' Audio Compression Manager (Msacm32.dll) as NAudio's MP3 frame decompressor
   calls it: MPEG layer 3 to 16-bit PCM, decoded by libmpg123. Layouts are NAudio's WaveFormat and
   AcmStreamHeaderStruct. Return values: 0 success, 1 error, 512 conversion not possible. */
#include <stdint.h>
#include <mpg123.h>

#pragma pack(push, 2)
typedef struct { uint16_t tag, channels; uint32_t rate, bytesPerSec; uint16_t align, bits, extra; } Format;
#pragma pack(pop)
typedef struct {
    uint32_t size, status; intptr_t user;
    unsigned char *src; uint32_t srcLength, srcUsed; intptr_t srcUser;
    unsigned char *dst; uint32_t dstLength, dstUsed; intptr_t dstUser;
} Header;

/* Suggests 16-bit PCM at the source's rate and channels. */
int acmFormatSuggest(void *driver, Format *src, Format *dst, uint32_t size, uint32_t flags)
{
    *dst = (Format){ 1, src->channels, src->rate, src->rate * src->channels * 2, src->channels * 2, 16, 0 };
    return 0;
}

int acmStreamOpen(mpg123_handle **stream, void *driver, Format *src, Format *dst, void *filter, void *callback, void *instance, uint32_t flags)
{
    if (src->tag != 0x55 || dst->tag != 1 || dst->bits != 16) return 512;
    mpg123_init();
    *stream = mpg123_new(NULL, NULL);
    if (!*stream) return 1;
    mpg123_format_none(*stream);
    mpg123_format(*stream, dst->rate, dst->channels == 1 ? MPG123_MONO : MPG123_STEREO, MPG123_ENC_SIGNED_16);
    return mpg123_open_feed(*stream) == MPG123_OK ? 0 : 1;
}

/* PCM bytes the given MP3 bytes can give at most: the smallest frame (24 bytes) holds 576 stereo samples. */
int acmStreamSize(mpg123_handle *stream, uint32_t input, uint32_t *output, uint32_t flags)
{
    *output = (input / 24 + 1) * 576 * 4;
    return 0;
}

int acmStreamPrepareHeader(void *stream, Header *header, uint32_t flags)
{
    header->status |= 0x20000;
    return 0;
}

int acmStreamUnprepareHeader(void *stream, Header *header, uint32_t flags)
{
    header->status &= ~0x20000;
    return 0;
}

/* Takes all the source bytes and gives as much PCM as is decoded and fits. */
int acmStreamConvert(mpg123_handle *stream, Header *header, uint32_t flags)
{
    size_t done, n = 0;
    int r = mpg123_feed(stream, header->src, header->srcLength);
    while (r != MPG123_NEED_MORE && r != MPG123_ERR && n < header->dstLength)
    {
        r = mpg123_read(stream, header->dst + n, header->dstLength - n, &done);
        n += done;
    }
    header->srcUsed = header->srcLength;
    header->dstUsed = n;
    header->status |= 0x10000;
    return r == MPG123_ERR;
}

int acmStreamClose(mpg123_handle *stream, uint32_t flags)
{
    mpg123_delete(stream);
    return 0;
}
