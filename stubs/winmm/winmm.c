/* Stand-in for Windows' winmm.dll, the sound device: mciSendString keeps each MCI command it gets
   (open, play, close) as a line of the log file named by WINMM_LOG (default winmm.log) and returns 0. */
#include <stdio.h>
#include <stdlib.h>

int mciSendString(const char *command, char *ret, int retlen, void *callback)
{
    const char *path = getenv("WINMM_LOG");
    FILE *log = fopen(path ? path : "winmm.log", "a");
    if (log) {
        fprintf(log, "%s\n", command);
        fclose(log);
    }
    if (ret && retlen > 0)
        ret[0] = 0;
    return 0;
}
