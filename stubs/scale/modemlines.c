/* Part of the serial scale stand-in: a pty is not a UART. It has no modem lines, and it keeps
   8 data bits without parity whatever is asked, while Mono's SerialPort sets DTR and RTS and the
   scale's 7 data bits, odd parity, 2 stop bits when it opens the port. Preloaded into the client
   (LD_PRELOAD), this lets those calls succeed on a pty: the modem lines read back as DTR, RTS,
   CTS and DSR raised, and the line settings are taken as given. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR;
        return 0;
    }
    return result;
}

int tcsetattr(int fd, int actions, const struct termios *termios)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    int result = real_tcsetattr(fd, actions, termios);
    return result == -1 && errno == EINVAL ? 0 : result;
}
