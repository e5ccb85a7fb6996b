/*
 * Stand-in for the virtual serial port driver's control library (vspdctl.dll), a device
 * driver that cannot be had here. Built as libvspdctl.so, so that Mono finds it for
 * DllImport("vspdctl.dll") on LD_LIBRARY_PATH.
 *
 * CreatePair(a, b) links two pseudo-terminals at the paths a and b with socat;
 * DeletePair(port) ends the pair that holds the port; DeleteAll() ends every pair made.
 * Preloaded with LD_PRELOAD, it also lets the modem-line ioctls succeed on pseudo-terminals,
 * which have no modem lines, so that SerialPort.Open() works on them.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <signal.h>
#include <spawn.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/wait.h>
#include <unistd.h>

extern char **environ;

#define MAX_PAIRS 64

static struct pair {
    pid_t pid;
    char port1[256];
    char port2[256];
} pairs[MAX_PAIRS];

static void end_pair(struct pair *p)
{
    kill(p->pid, SIGTERM);
    waitpid(p->pid, NULL, 0);
    unlink(p->port1);
    unlink(p->port2);
    p->pid = 0;
}

int CreatePair(const char *port1, const char *port2)
{
    char a[300], b[300];
    int i, tries;
    struct pair *p = NULL;

    for (i = 0; i < MAX_PAIRS && !p; i++)
        if (pairs[i].pid == 0)
            p = &pairs[i];
    if (!p || access(port1, F_OK) == 0 || access(port2, F_OK) == 0)
        return 0;
    snprintf(a, sizeof a, "pty,raw,echo=0,link=%s", port1);
    snprintf(b, sizeof b, "pty,raw,echo=0,link=%s", port2);
    char *argv[] = { "socat", a, b, NULL };
    if (posix_spawnp(&p->pid, "socat", NULL, NULL, argv, environ) != 0) {
        p->pid = 0;
        return 0;
    }
    snprintf(p->port1, sizeof p->port1, "%s", port1);
    snprintf(p->port2, sizeof p->port2, "%s", port2);
    for (tries = 0; tries < 100; tries++) {
        if (access(port1, F_OK) == 0 && access(port2, F_OK) == 0)
            return 1;
        usleep(50000);
    }
    end_pair(p);
    return 0;
}

int DeletePair(const char *port)
{
    int i;
    for (i = 0; i < MAX_PAIRS; i++) {
        if (pairs[i].pid && (strcmp(pairs[i].port1, port) == 0 || strcmp(pairs[i].port2, port) == 0)) {
            end_pair(&pairs[i]);
            return 1;
        }
    }
    return 0;
}

int DeleteAll(void)
{
    int i;
    for (i = 0; i < MAX_PAIRS; i++)
        if (pairs[i].pid)
            end_pair(&pairs[i]);
    return 1;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret < 0 && (errno == ENOTTY || errno == EINVAL) && isatty(fd)) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            return 0;
        }
    }
    return ret;
}
