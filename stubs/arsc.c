/*
 * Stand-in for the sound-card driver library arsc.dll, built as libarsc.so: a loopback card
 * with only the functions that Audio.SoundCard calls. Each input channel records the sum of the
 * output channels, DELAY samples late, plus a low noise floor. All segments are played at once
 * by ar_io_start.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define NDEV 2
#define DELAY 64                /* samples from output to input */
#define NOISE 4096              /* peak of the input noise floor, in counts */
#define MAXCH 8
#define ERR_DEV -1
#define ERR_SIZE -2
#define ERR_ARG -3

typedef void (*xfer_fn)(int);

static const char *dev_names[NDEV] = { "Loopback stand-in", "Loopback stand-in ASIO" };

static struct device {
    double rate;
    int nin, nout;
    int vb;                     /* 1: one buffer each way (the _vb form); 0: pointer arrays */
    void **in, **out;           /* pointer form: per segment, one pointer per channel */
    char *vin, *vout;           /* _vb form: per segment, each channel's block in turn */
    int *size, nseg, nswp, done;
    xfer_fn fin;
} devs[NDEV];

static uint64_t noise_state = 12345;

static int noise(void)
{
    noise_state = noise_state * 6364136223846793005ULL + 1442695040888963407ULL;
    return (int)((noise_state >> 33) % (2 * NOISE + 1)) - NOISE;
}

static struct device *get(int dev)
{
    return dev >= 0 && dev < NDEV ? &devs[dev] : NULL;
}

int ar_find_dev(int flags)
{
    return 0;
}

int ar_dev_name(int dev, char *name, int len)
{
    if (get(dev) == NULL)
        return ERR_DEV;
    if ((int)strlen(dev_names[dev]) >= len)
        return ERR_SIZE;
    strcpy(name, dev_names[dev]);
    return 0;
}

int ar_io_close(int dev)
{
    struct device *d = get(dev);
    if (d == NULL)
        return ERR_DEV;
    free(d->in);
    free(d->out);
    free(d->size);
    memset(d, 0, sizeof *d);
    return 0;
}

int ar_io_open(int dev, double rate, int in_chan, int out_chan)
{
    struct device *d = get(dev);
    if (d == NULL || in_chan < 0 || in_chan > MAXCH || out_chan < 0 || out_chan > MAXCH)
        return ERR_ARG;
    ar_io_close(dev);
    d->rate = rate;
    d->nin = in_chan;
    d->nout = out_chan;
    return 0;
}

double ar_get_rate(int dev)
{
    struct device *d = get(dev);
    return d ? d->rate : 0;
}

int ar_set_fmt(int dev, int *fmt)
{
    return get(dev) && fmt[0] == 4 ? 0 : ERR_ARG;
}

int ar_get_vfs(int dev, double *da_vfs, double *ad_vfs)
{
    if (get(dev) == NULL)
        return ERR_DEV;
    da_vfs[0] = da_vfs[1] = 1.0;
    ad_vfs[0] = ad_vfs[1] = 1.0;
    return 0;
}

int ar_io_stop(int dev)
{
    return 0;
}

int ar_set_xfer_stdcall(int dev, xfer_fn fn_in, xfer_fn fn_out)
{
    struct device *d = get(dev);
    if (d == NULL)
        return ERR_DEV;
    d->fin = fn_in;
    return 0;
}

static int prepare(int dev, int *size, int nseg, int nswp)
{
    struct device *d = get(dev);
    if (d == NULL || size == NULL || nseg < 1 || nswp < 1)
        return ERR_ARG;
    free(d->size);
    d->size = malloc(nseg * sizeof *size);
    memcpy(d->size, size, nseg * sizeof *size);
    d->nseg = nseg;
    d->nswp = nswp;
    d->done = 0;
    return 0;
}

int ar_io_prepare(int dev, void **in_data, void **out_data, int *size, int nseg, int nswp)
{
    int r = prepare(dev, size, nseg, nswp);
    if (r != 0)
        return r;
    struct device *d = &devs[dev];
    free(d->in);
    free(d->out);
    d->in = calloc(nseg * d->nin + 1, sizeof *d->in);
    d->out = calloc(nseg * d->nout + 1, sizeof *d->out);
    if (in_data)
        memcpy(d->in, in_data, nseg * d->nin * sizeof *d->in);
    if (out_data)
        memcpy(d->out, out_data, nseg * d->nout * sizeof *d->out);
    d->vb = 0;
    return 0;
}

int ar_io_prepare_vb(int dev, void *in_data, void *out_data, int *size, int nseg, int nswp)
{
    int r = prepare(dev, size, nseg, nswp);
    if (r != 0)
        return r;
    devs[dev].vin = in_data;
    devs[dev].vout = out_data;
    devs[dev].vb = 1;
    return 0;
}

int ar_io_start(int dev)
{
    struct device *d = get(dev);
    if (d == NULL || d->size == NULL)
        return ERR_ARG;
    int32_t *in[MAXCH], *out[MAXCH];
    size_t inpos = 0;
    for (int k = 0; k < d->nseg * d->nswp; k++) {
        int seg = k % d->nseg, n = d->size[seg];
        size_t outpos = 0;
        for (int j = 0; j < seg; j++)
            outpos += (size_t)d->size[j] * d->nout;
        for (int c = 0; c < d->nout; c++)
            out[c] = d->vb ? (d->vout ? (int32_t *)d->vout + outpos + (size_t)c * n : NULL)
                           : d->out[seg * d->nout + c];
        for (int c = 0; c < d->nin; c++)
            in[c] = d->vb ? (d->vin ? (int32_t *)d->vin + inpos + (size_t)c * n : NULL)
                          : d->in[seg * d->nin + c];
        inpos += (size_t)n * d->nin;
        for (int i = 0; i < n; i++) {
            int64_t sum = 0;
            for (int c = 0; c < d->nout && i >= DELAY; c++)
                if (out[c])
                    sum += out[c][i - DELAY];
            for (int c = 0; c < d->nin; c++) {
                if (in[c] == NULL)
                    continue;
                int64_t v = sum + noise();
                in[c][i] = v > INT32_MAX ? INT32_MAX : v < INT32_MIN ? INT32_MIN : (int32_t)v;
            }
        }
        d->done = k + 1;
        if (d->fin)
            d->fin(k);
    }
    return 0;
}

int ar_io_cur_seg(int dev)
{
    struct device *d = get(dev);
    return d ? d->done : ERR_DEV;
}
