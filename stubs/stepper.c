/*
 * Stand-in for StepperSigpro.exe, the ER10X stepper calibration program that Thevenin
 * Calibration > Stepper launches. It drives a device that is not here, so it calibrates nothing
 * and writes no file: it only says so.
 */
#include <stdio.h>

int main(void)
{
    printf("StepperSigpro stand-in: the ER10X stepper calibration program is not on this machine\n");
    return 0;
}
