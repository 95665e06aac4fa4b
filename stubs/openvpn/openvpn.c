/* Stand-in for the OpenVPN client (openvpn.exe), built into stubs/bin/openvpn.exe. A binary, so that
   the program finds it by its process name, "openvpn". It takes its options on the command
   line (--config FILE ...) and reads the user name and the password from its standard input. With
   the config file missing, or the name or password empty, it logs the failure and ends. Else it
   brings the stand-in VPN up (stubs/vpn), logs as OpenVPN does, and stays until it is ended; a
   watcher then takes the VPN down. */
#include <libgen.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

static void say(const char *what, const char *arg)
{
    char stamp[64];
    time_t now = time(NULL);
    strftime(stamp, sizeof stamp, "%a %b %d %H:%M:%S %Y", localtime(&now));
    printf("%s %s%s\n", stamp, what, arg);
    fflush(stdout);
}

static void readline(char *buf, int size)
{
    if (!fgets(buf, size, stdin))
        buf[0] = 0;
    buf[strcspn(buf, "\r\n")] = 0;
}

int main(int argc, char **argv)
{
    char user[512], pass[512], self[PATH_MAX], vpn[PATH_MAX + 16], pid[32];
    char *config = "";
    for (int i = 1; i + 1 < argc; i++)
        if (strcmp(argv[i], "--config") == 0)
            config = argv[i + 1];
    readline(user, sizeof user);
    readline(pass, sizeof pass);

    ssize_t n = readlink("/proc/self/exe", self, sizeof self - 1);
    self[n > 0 ? n : 0] = 0;
    snprintf(vpn, sizeof vpn, "%s/../vpn", dirname(self));

    say("OpenVPN stand-in, config ", config);
    if (access(config, R_OK) != 0) {
        say("Options error: Error opening configuration file: ", config);
        return 1;
    }
    if (!user[0] || !pass[0]) {
        say("AUTH: Received control message: ", "AUTH_FAILED");
        return 1;
    }
    say("TUN/TAP device vpn0 opened for user ", user);
    char up[PATH_MAX + 32];
    snprintf(up, sizeof up, "'%s' up", vpn);
    if (system(up) != 0) {
        say("ERROR: could not bring up ", "vpn0");
        return 1;
    }
    say("Initialization Sequence Completed", "");

    snprintf(pid, sizeof pid, "%d", (int)getpid());
    if (fork() == 0) {
        execl("/bin/sh", "sh", "-c", "while kill -0 \"$0\" 2>/dev/null; do sleep 1; done; exec \"$1\" down", pid, vpn, (char *)NULL);
        _exit(1);
    }
    for (;;)
        pause();
}
