/*
 * Stand-in for devcon.exe, the device console of the host system that InititializeAudioDB
 * runs: there are no devices to restart here, so it only says what it was asked to do.
 */
#include <stdio.h>
#include <string.h>

int main(int argc, char **argv)
{
    const char *cmd[] = { "restart", "enable", "status" };
    const char *done[] = { "restarted", "enabled", "running" };
    for (int i = 0; argc == 3 && i < 3; i++) {
        if (strcmp(argv[1], cmd[i]) == 0) {
            printf("%s: %s\n", argv[2], done[i]);
            return 0;
        }
    }
    fprintf(stderr, "usage: devcon restart|enable|status \"<device id pattern>\"\n");
    return 1;
}
