/*
 * Stand-in for calthl.exe, which computes the load of a measurement (CAL or CALX file) from the
 * Thevenin source in a THS file that prbths wrote. The real program's fitting is not rebuilt:
 * for each source, with P the measured response, Zl = Zs x P / (Ps - P). It writes pl01.txt,
 * pl02.txt (P) and zl01.txt, zl02.txt (Zl) in the current folder.
 *
 * usage: calthl -w "<THS file>" "<CAL file>"
 */
#include <stdio.h>
#include <stdlib.h>
#include "thevenin.h"

int main(int argc, char **argv)
{
    const char *thsfn = file_argument(argc, argv, 0), *calfn = file_argument(argc, argv, 1);
    calfile cf;
    int npts;
    double rate;
    if (thsfn == NULL || calfn == NULL) {
        fprintf(stderr, "usage: calthl -w \"<THS file>\" \"<CAL file>\"\n");
        return 1;
    }
    FILE *fp = fopen(thsfn, "r");
    if (fp == NULL || fscanf(fp, "THS %d %lf", &npts, &rate) != 2 || npts < 2) {
        fprintf(stderr, "%s: not a THS file\n", thsfn);
        return 1;
    }
    if (load_cal(calfn, &cf) != 0)
        return 1;
    if (cf.npts != npts) {
        fprintf(stderr, "%s has %d points, %s has %d\n", calfn, cf.npts, thsfn, npts);
        return 1;
    }

    float complex *ps[2], *zs[2];
    for (int s = 0; s < 2; s++) {
        ps[s] = malloc(npts * sizeof(float complex));
        zs[s] = malloc(npts * sizeof(float complex));
    }
    for (int i = 0; i < npts; i++) {
        for (int s = 0; s < 2; s++) {
            float v[4];
            if (fscanf(fp, "%f %f %f %f", &v[0], &v[1], &v[2], &v[3]) != 4) {
                fprintf(stderr, "%s: too short\n", thsfn);
                return 1;
            }
            ps[s][i] = v[0] + I * v[1];
            zs[s][i] = v[2] + I * v[3];
        }
    }
    fclose(fp);

    char name[16], title[256];
    for (int s = 0; s < 2; s++) {
        float complex *p = response(&cf, s + 1);
        if (p == NULL)
            return 1;
        float complex *zl = malloc(npts * sizeof(float complex));
        for (int i = 0; i < npts; i++)
            zl[i] = ratio(zs[s][i] * p[i], ps[s][i] - p[i]);
        snprintf(name, sizeof name, "pl%02d.txt", s + 1);
        snprintf(title, sizeof title, "Load pressure, source %d, from %s", s + 1, calfn);
        write_txt(name, title, p, npts, cf.rate);
        snprintf(name, sizeof name, "zl%02d.txt", s + 1);
        snprintf(title, sizeof title, "Load impedance, source %d, from %s with %s", s + 1, calfn, thsfn);
        write_txt(name, title, zl, npts, cf.rate);
    }

    printf("Load of %s with the source %s\n%d points\nwrote pl01.txt pl02.txt zl01.txt zl02.txt\n",
           calfn, thsfn, npts);
    return 0;
}
