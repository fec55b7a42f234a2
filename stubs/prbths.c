/*
 * Stand-in for prbths.exe, which computes the Thevenin source of a probe from a multi-cavity
 * calibration (PRB or PRBX file). The real program's fitting is not rebuilt: for each source s,
 * with P the response in each cavity, Ps is the mean of P over the cavities and Zs is P in the
 * first cavity over P in the last. It writes ps01.txt, ps02.txt, zs01.txt, zs02.txt and the
 * source file <base name>.THS in the current folder.
 *
 * usage: prbths -w "<file>"
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "thevenin.h"

int main(int argc, char **argv)
{
    const char *fn = file_argument(argc, argv, 0);
    calfile cf;
    if (fn == NULL) {
        fprintf(stderr, "usage: prbths -w \"<file>\"\n");
        return 1;
    }
    if (load_cal(fn, &cf) != 0 || cf.ncav < 1)
        return 1;

    float complex *ps[2], *zs[2];
    for (int s = 0; s < 2; s++) {
        ps[s] = calloc(cf.npts, sizeof(float complex));
        float complex *first = NULL, *last = NULL;
        /* cal01, cal03, ... are source 1 and cal02, cal04, ... source 2, in cavity order */
        for (int k = 0; k < cf.ncav; k++) {
            float complex *p = response(&cf, 2 * k + s + 1);
            if (p == NULL)
                return 1;
            for (int i = 0; i < cf.npts; i++)
                ps[s][i] += p[i] / cf.ncav;
            if (first == NULL)
                first = p;
            last = p;
        }
        zs[s] = malloc(cf.npts * sizeof(float complex));
        for (int i = 0; i < cf.npts; i++)
            zs[s][i] = ratio(first[i], last[i]);
    }

    char name[16], title[256];
    for (int s = 0; s < 2; s++) {
        snprintf(name, sizeof name, "ps%02d.txt", s + 1);
        snprintf(title, sizeof title, "Thevenin pressure, source %d, from %s", s + 1, fn);
        write_txt(name, title, ps[s], cf.npts, cf.rate);
        snprintf(name, sizeof name, "zs%02d.txt", s + 1);
        snprintf(title, sizeof title, "Thevenin impedance, source %d, from %s", s + 1, fn);
        write_txt(name, title, zs[s], cf.npts, cf.rate);
    }

    /* the source file for calthl: npts and rate, then Ps and Zs of both sources, a bin a row */
    const char *base = strrchr(fn, '/') ? strrchr(fn, '/') + 1 : fn;
    const char *dot = strrchr(base, '.');
    int len = dot ? (int)(dot - base) : (int)strlen(base);
    char ths[1024];
    snprintf(ths, sizeof ths, "%.*s.THS", len, base);
    FILE *fp = fopen(ths, "w");
    if (fp == NULL) {
        perror(ths);
        return 1;
    }
    fprintf(fp, "THS %d %g\n", cf.npts, cf.rate);
    for (int i = 0; i < cf.npts; i++) {
        for (int s = 0; s < 2; s++)
            fprintf(fp, "%.9g %.9g %.9g %.9g ", crealf(ps[s][i]), cimagf(ps[s][i]), crealf(zs[s][i]), cimagf(zs[s][i]));
        fprintf(fp, "\n");
    }
    fclose(fp);

    printf("Thevenin source from %s\n%d cavities, %d points\nwrote ps01.txt ps02.txt zs01.txt zs02.txt %s\n",
           fn, cf.ncav, cf.npts, ths);
    return 0;
}
