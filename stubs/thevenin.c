/*
 * Shared by the stand-ins for prbths.exe and calthl.exe: reading a calibration MAT-file (CAL,
 * CALX, PRB or PRBX) through the sigpro stand-in, the response of one recording, and the text
 * files that CREFL2 plots.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "thevenin.h"

/* the k-th argument that is not a flag, or NULL */
const char *file_argument(int argc, char **argv, int k)
{
    for (int i = 1; i < argc; i++)
        if (argv[i][0] != '-' && k-- == 0)
            return argv[i];
    return NULL;
}

static VAR *find(const calfile *cf, const char *name)
{
    for (int i = 0; i < cf->nvars; i++)
        if (strcasecmp(cf->vars[i].name, name) == 0)
            return &cf->vars[i];
    return NULL;
}

static double value(const VAR *v, int i)
{
    switch (v->dtyp) {
    case 0: return ((double *)v->data)[i];
    case 1: return ((float *)v->data)[i];
    case 2: return ((int32_t *)v->data)[i];
    case 3: return ((int16_t *)v->data)[i];
    case 4: return ((uint16_t *)v->data)[i];
    default: return ((uint8_t *)v->data)[i];
    }
}

/* FFT of the first npts values of v (zeros beyond its length) */
static float complex *spectrum(const VAR *v, int npts)
{
    float complex *x = calloc(npts, sizeof *x);
    for (int i = 0; i < npts && i < v->rows * v->cols; i++)
        x[i] = (float)value(v, i);
    sp_fft((float *)x, npts);
    return x;
}

int load_cal(const char *fn, calfile *cf)
{
    cf->nvars = sp_mat_size(fn);
    cf->vars = sp_mat_load(fn);
    if (cf->vars == NULL)
        cf->nvars = 0;
    VAR *npts = find(cf, "npts"), *ncav = find(cf, "ncav"), *rate = find(cf, "rate");
    VAR *scale = find(cf, "scale"), *stim = find(cf, "stim");
    if (npts == NULL || ncav == NULL || rate == NULL || scale == NULL || stim == NULL) {
        fprintf(stderr, "%s: not a calibration file\n", fn);
        return -1;
    }
    cf->npts = (int)value(npts, 0);
    cf->ncav = (int)value(ncav, 0);
    cf->rate = value(rate, 0);
    cf->scale = value(scale, 0);
    cf->stim = spectrum(stim, cf->npts);
    return 0;
}

/* x / y, with y kept away from zero */
float complex ratio(float complex x, float complex y)
{
    return cabsf(y) < 1e-20f ? x / 1e-20f : x / y;
}

/*
 * P = FFT(cal<index>) x scale / (FFT(stim) / 32767), in Pa/V: stim is saved at a peak of 32767,
 * the 16-bit full scale, taken as 1 V. NULL when the file lacks that recording.
 */
float complex *response(const calfile *cf, int index)
{
    char name[16];
    snprintf(name, sizeof name, "cal%02d", index);
    VAR *cal = find(cf, name);
    if (cal == NULL) {
        fprintf(stderr, "no %s in the file\n", name);
        return NULL;
    }
    float complex *p = spectrum(cal, cf->npts);
    for (int k = 0; k < cf->npts; k++)
        p[k] = ratio(p[k] * (float)cf->scale, cf->stim[k] / 32767.0f);
    return p;
}

/* two header lines, then for each bin 0 .. npts/2: frequency (kHz), level (dB), phase (rad) */
int write_txt(const char *fn, const char *title, const float complex *v, int npts, double rate)
{
    FILE *fp = fopen(fn, "w");
    if (fp == NULL) {
        perror(fn);
        return -1;
    }
    fprintf(fp, "%s\nfrequency(kHz) level(dB) phase(rad)\n", title);
    for (int k = 0; k <= npts / 2; k++) {
        double mag = cabsf(v[k]);
        fprintf(fp, "%.6f %.4f %.6f\n", k * rate / npts / 1000.0, 20.0 * log10(mag > 1e-30 ? mag : 1e-30),
                cargf(v[k]));
    }
    return fclose(fp);
}
