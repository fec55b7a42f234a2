/* Stand-in for the native sigpro library: the declarations that the other stand-ins share. */
#ifndef SIGPRO_H
#define SIGPRO_H

#include <stdint.h>

/* One MAT-file variable, laid out as MatLoadSave's MatSave.VAR (Pack = 1). */
#pragma pack(push, 1)
typedef struct {
    char *name;
    void *data;                 /* rows x cols values, column-major, then the imaginary part */
    int rows, cols;
    unsigned char dtyp;         /* the file's P digit: 0 double, 1 single, 2 int32, 3 int16, 4 uint16, 5 uint8 */
    unsigned char cmpx, text, last;
} VAR;
#pragma pack(pop)

int sp_fft(float *x, int n);
int sp_mat_size(const char *name);
VAR *sp_mat_load(const char *name);
VAR *sp_var_alloc(int n);
int sp_mat_save(const char *name, VAR *v);

#endif
