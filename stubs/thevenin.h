/* Shared by the stand-ins for prbths.exe and calthl.exe: a calibration MAT-file and its spectra. */
#ifndef THEVENIN_H
#define THEVENIN_H

#include <complex.h>
#include "sigpro.h"

typedef struct {
    VAR *vars;
    int nvars, npts, ncav;
    double rate, scale;
    float complex *stim;        /* FFT of the stimulus, npts bins */
} calfile;

const char *file_argument(int argc, char **argv, int k);
int load_cal(const char *fn, calfile *cf);
float complex *response(const calfile *cf, int index);
float complex ratio(float complex x, float complex y);
int write_txt(const char *fn, const char *title, const float complex *v, int npts, double rate);

#endif
