/* Stand-in for Windows' winspool.drv under Mono (mapped by CommonLibrary.dll.config): the one
   function the client calls, SetDefaultPrinter, makes the named CUPS queue the default. */
#include <fcntl.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

int SetDefaultPrinter(const char *name)
{
    if (name == NULL || *name == '\0')
        return 0;
    pid_t pid = fork();
    if (pid == 0) {
        int null = open("/dev/null", O_WRONLY);
        dup2(null, 1);
        execlp("lpoptions", "lpoptions", "-d", name, (char *)NULL);
        _exit(127);
    }
    int status = 0;
    if (pid < 0 || waitpid(pid, &status, 0) < 0)
        return 0;
    return WIFEXITED(status) && WEXITSTATUS(status) == 0;
}
