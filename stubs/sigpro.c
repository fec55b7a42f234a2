/*
 * Stand-in for the native sigpro signal-processing library (sigpro.dll), built as libsigpro.so.
 * It holds only the functions that Audio, MatLoadSave and the other stand-ins call: random
 * numbers, stimuli, windows, spectral shaping, IIR filters and FFTs (handed on to liquid-dsp),
 * and MAT-files of version 4, read and written by hand. Complex arrays are interleaved real,
 * imaginary.
 */
#include <complex.h>
#include <liquid/liquid.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "sigpro.h"

/*------------------------------------------------------------------ random numbers */

static uint64_t rand_state = 1;

void sp_randseed(uint64_t s)
{
    rand_state = s;
}

static uint64_t rand_next(void)        /* splitmix64 */
{
    uint64_t z = (rand_state += 0x9E3779B97F4A7C15ULL);
    z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9ULL;
    z = (z ^ (z >> 27)) * 0x94D049BB133111EBULL;
    return z ^ (z >> 31);
}

static float rand_uniform(void)        /* [0, 1) */
{
    return (float)(rand_next() >> 40) / 16777216.0f;
}

void sp_rand(float *x, int n)
{
    for (int i = 0; i < n; i++)
        x[i] = rand_uniform();
}

void sp_randn(float *x, int n)
{
    for (int i = 0; i < n; i += 2) {
        double r = sqrt(-2.0 * log(1.0 - (rand_next() >> 11) / 9007199254740992.0));
        double a = 2.0 * M_PI * (rand_next() >> 11) / 9007199254740992.0;
        x[i] = (float)(r * cos(a));
        if (i + 1 < n)
            x[i + 1] = (float)(r * sin(a));
    }
}

int sp_randflat(float *x, int n)
{
    for (int i = 0; i < n; i++)
        x[i] = 2.0f * rand_uniform() - 1.0f;
    return 0;
}

/*------------------------------------------------------------------ signals */

int sp_linspace(float *x, int n, double a, double b)
{
    if (x == NULL || n < 1)
        return -1;
    for (int i = 0; i < n; i++)
        x[i] = (float)(n == 1 ? a : a + (b - a) * i / (n - 1));
    return 0;
}

void sp_chirp(float *x, int n)
{
    /* the frequency rises linearly from 0 to half the sample rate over n points */
    for (int i = 0; i < n; i++)
        x[i] = (float)sin(M_PI * (double)i * i / (2.0 * n));
}

int sp_window(float *x, int n, int wt)
{
    for (int i = 0; i < n; i++) {
        double t = n > 1 ? (double)i / (n - 1) : 0.5;
        switch (wt) {
        case 0: x[i] = 1.0f; break;
        case 1: x[i] = (float)(1.0 - fabs(2.0 * t - 1.0)); break;
        case 2: x[i] = (float)(0.5 - 0.5 * cos(2 * M_PI * t)); break;
        case 3: x[i] = (float)(0.54 - 0.46 * cos(2 * M_PI * t)); break;
        case 4: x[i] = (float)(0.42 - 0.5 * cos(2 * M_PI * t) + 0.08 * cos(4 * M_PI * t)); break;
        default: return -1;
        }
    }
    return 0;
}

/*------------------------------------------------------------------ transforms */

int sp_fft(float *x, int n)
{
    if (x == NULL || n < 1)
        return -1;
    float complex *y = malloc(n * sizeof *y);
    fft_run(n, (float complex *)x, y, LIQUID_FFT_FORWARD, 0);
    memcpy(x, y, n * sizeof *y);
    free(y);
    return 0;
}

/* from the n/2 + 1 bins of a real signal, the full spectrum's inverse into n real samples */
static void real_inverse(float complex *X, float *y, int n)
{
    for (int k = 1; k < (n + 1) / 2; k++)
        X[n - k] = conjf(X[k]);
    X[0] = crealf(X[0]);
    if (n % 2 == 0)
        X[n / 2] = crealf(X[n / 2]);
    float complex *t = malloc(n * sizeof *t);
    fft_run(n, X, t, LIQUID_FFT_BACKWARD, 0);
    for (int i = 0; i < n; i++)
        y[i] = crealf(t[i]) / n;
    free(t);
}

int sp_crfft(float *x, int n)
{
    if (x == NULL || n < 2)
        return -1;
    float complex *X = malloc(n * sizeof *X);
    memcpy(X, x, (n / 2 + 1) * sizeof *X);
    real_inverse(X, x, n);
    free(X);
    return 0;
}

void sp_cph(float *x, float *y, int n)
{
    for (int k = 0; k < n; k++)
        y[k] = atan2f(x[2 * k + 1], x[2 * k]);
}

/* the level in dB that the breakpoints give at frequency f: linear between them, held beyond */
static double level_at(double f, const float *ft, const float *at, int nt)
{
    if (f <= ft[0])
        return at[0];
    for (int i = 1; i < nt; i++)
        if (f <= ft[i])
            return ft[i] > ft[i - 1] ? at[i - 1] + (at[i] - at[i - 1]) * (f - ft[i - 1]) / (ft[i] - ft[i - 1]) : at[i];
    return at[nt - 1];
}

int sp_freqshape(float *f, float *x, float *y, int n, float *ft, float *at, int nt)
{
    if (f == NULL || x == NULL || y == NULL || ft == NULL || at == NULL || n < 2 || nt < 1)
        return -1;
    float complex *X = malloc(n * sizeof *X);
    float complex *t = malloc(n * sizeof *t);
    for (int i = 0; i < n; i++)
        t[i] = x[i];
    fft_run(n, t, X, LIQUID_FFT_FORWARD, 0);
    for (int k = 0; k <= n / 2; k++)
        X[k] *= (float)pow(10.0, -level_at(f[k], ft, at, nt) / 20.0);
    real_inverse(X, y, n);
    free(t);
    free(X);
    return 0;
}

/*------------------------------------------------------------------ filters */

/* ft 0 designs a high-pass, 1 a low-pass, with the cut-off wn[0] as a fraction of Nyquist */
static void design(liquid_iirdes_filtertype type, float *b, float *a, int n, float *wn, int ft)
{
    liquid_iirdes(type, ft ? LIQUID_IIRDES_LOWPASS : LIQUID_IIRDES_HIGHPASS, LIQUID_IIRDES_TF,
                  n, wn[0] / 2, 0, 1, 60, b, a);
}

void sp_butter(float *b, float *a, int n, float *wn, int ft)
{
    design(LIQUID_IIRDES_BUTTER, b, a, n, wn, ft);
}

void sp_bessel(float *b, float *a, int n, float *wn, int ft)
{
    design(LIQUID_IIRDES_BESSEL, b, a, n, wn, ft);
}

int sp_filter(float *b, int nb, float *a, int na, float *x, float *y, int n)
{
    if (b == NULL || a == NULL || x == NULL || y == NULL || nb < 1 || na < 1 || n < 0 || a[0] == 0)
        return -1;
    if (n == 0)
        return 0;
    iirfilt_rrrf q = iirfilt_rrrf_create(b, nb, a, na);
    iirfilt_rrrf_execute_block(q, x, n, y);
    iirfilt_rrrf_destroy(q);
    return 0;
}

/*------------------------------------------------------------------ MAT-files, version 4 */

static const int elem_size[6] = { 8, 4, 4, 2, 2, 1 };

/* reads one variable; 1 when read, 0 at the end of the file, -1 on a bad file */
static int read_var(FILE *fp, VAR *v)
{
    int32_t h[5];
    size_t got = fread(h, sizeof h[0], 5, fp);
    if (got == 0 && feof(fp))
        return 0;
    int p = h[0] / 10 % 10;
    if (got != 5 || h[0] < 0 || h[0] >= 1000 || h[0] / 100 != 0 || p > 5 || h[0] % 10 > 2
        || h[1] < 0 || h[2] < 0 || h[4] < 1)
        return -1;
    size_t bytes = (size_t)h[1] * h[2] * elem_size[p] * (h[3] ? 2 : 1);
    v->name = malloc(h[4]);
    v->data = malloc(bytes ? bytes : 1);
    if (fread(v->name, 1, h[4], fp) != (size_t)h[4] || fread(v->data, 1, bytes, fp) != bytes)
        return -1;
    v->name[h[4] - 1] = '\0';
    v->rows = h[1];
    v->cols = h[2];
    v->dtyp = p;
    v->cmpx = h[3] != 0;
    v->text = h[0] % 10 == 1;
    v->last = 0;
    return 1;
}

int sp_mat_size(const char *name)
{
    FILE *fp = fopen(name, "rb");
    if (fp == NULL)
        return -1;
    int n = 0, r;
    VAR v;
    while ((r = read_var(fp, &v)) != 0) {
        if (r > 0)
            n++;
        free(v.name);
        free(v.data);
        if (r < 0) {
            n = -1;
            break;
        }
    }
    fclose(fp);
    return n;
}

VAR *sp_var_alloc(int n)
{
    return calloc(n, sizeof(VAR));
}

VAR *sp_mat_load(const char *name)
{
    int n = sp_mat_size(name);
    FILE *fp = n > 0 ? fopen(name, "rb") : NULL;
    if (fp == NULL)
        return NULL;
    VAR *v = sp_var_alloc(n);
    for (int i = 0; i < n; i++)
        read_var(fp, &v[i]);
    v[n - 1].last = 1;
    fclose(fp);
    return v;
}

/* writes the variables up to and including the one marked last; 0 when written */
int sp_mat_save(const char *name, VAR *v)
{
    FILE *fp = fopen(name, "wb");
    if (fp == NULL)
        return -1;
    for (;; v++) {
        int32_t h[5] = { v->dtyp * 10 + (v->text ? 1 : 0), v->rows, v->cols, v->cmpx ? 1 : 0,
                         (int32_t)strlen(v->name) + 1 };
        fwrite(h, sizeof h[0], 5, fp);
        fwrite(v->name, 1, h[4], fp);
        fwrite(v->data, elem_size[v->dtyp], (size_t)v->rows * v->cols * (v->cmpx ? 2 : 1), fp);
        if (v->last)
            break;
    }
    return fclose(fp) == 0 ? 0 : -1;
}
