/*
 * Stand-in for the native cavcal library (cavcal.dll), built as libcavcal.so: only the
 * function MatLoadSave.SaveCal calls. It writes a calibration MAT-file through the sigpro
 * stand-in, with the variables and precisions that MatLoadSave reads back.
 */
#include <limits.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "sigpro.h"

static double round_within(double v, double lo, double hi)
{
    v = round(v);
    return v < lo ? lo : v > hi ? hi : v;
}

static VAR *add(VAR *v, const char *name, int dtyp, int rows, int cols)
{
    static const int size[] = { 8, 4, 4, 2 };
    v->name = strdup(name);
    v->data = calloc((size_t)rows * cols, size[dtyp]);
    v->rows = rows;
    v->cols = cols;
    v->dtyp = dtyp;
    return v;
}

static void add_int16(VAR *v, const char *name, const float *x, int n)
{
    short *d = add(v, name, 3, n, 1)->data;
    for (int i = 0; i < n; i++)
        d[i] = (short)round_within(x[i], SHRT_MIN, SHRT_MAX);
}

static void add_single(VAR *v, const char *name, double x)
{
    *(float *)add(v, name, 1, 1, 1)->data = (float)x;
}

static void add_int32(VAR *v, const char *name, const float *x, int n)
{
    int *d = add(v, name, 2, n, 1)->data;
    for (int i = 0; i < n; i++)
        d[i] = (int)round_within(x[i], INT_MIN, INT_MAX);
}

void save_cal_nosoundcardwithdifference(float *st, float *rs, float *difs, double fs, double at,
        double mp, double dc, double tc, double sc, double adsn, double dasn1, double dasn2,
        int nr, int ns, int np, int nc, int no, int ni, char *sfn, char *cfn)
{
    int ncol = no * nc, n = 0;
    VAR *v = sp_var_alloc(18 + 2 * ncol);
    float emav = (float)ncol, npts = (float)np, reps = (float)nr, ncav = (float)nc;
    float nsrc = (float)no, nadc = (float)ni, sets = (float)ns;
    char name[16];

    add_int16(&v[n++], "EMAV_CAL", &emav, 1);
    add_single(&v[n++], "rate", fs);
    add_int16(&v[n++], "npts", &npts, 1);
    add_int16(&v[n++], "reps", &reps, 1);
    add_single(&v[n++], "attn", at);
    add_single(&v[n++], "adsn", adsn);
    add_single(&v[n++], "da1sn", dasn1);
    add_single(&v[n++], "da2sn", dasn2);
    add_single(&v[n++], "mpsn", mp);
    add_single(&v[n++], "scale", sc);
    double *text = add(&v[n], "stimfn", 0, 1, (int)strlen(sfn))->data;
    for (int i = 0; sfn[i]; i++)
        text[i] = (unsigned char)sfn[i];
    v[n++].text = 1;
    add_int16(&v[n++], "stim", st, np);
    add_int16(&v[n++], "ncav", &ncav, 1);
    add_int16(&v[n++], "nsrc", &nsrc, 1);
    add_int16(&v[n++], "nadc", &nadc, 1);
    add_single(&v[n++], "diam", dc);
    add_single(&v[n++], "temp", tc);
    for (int c = 0; c < ncol; c++) {
        snprintf(name, sizeof name, "cal%02d", c + 1);
        add_int32(&v[n++], name, rs + (size_t)c * np, np);
    }
    for (int c = 0; c < ncol; c++) {
        snprintf(name, sizeof name, "dif%02d", c + 1);
        add_int32(&v[n++], name, difs + (size_t)c * np, np);
    }
    add_int16(&v[n], "sets", &sets, 1);
    v[n].last = 1;

    sp_mat_save(cfn, v);
    for (int i = 0; i <= n; i++) {
        free(v[i].name);
        free(v[i].data);
    }
    free(v);
}
