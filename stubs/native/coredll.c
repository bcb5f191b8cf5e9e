/*
 * Stand-in for coredll.dll, the device's system library (Windows CE): the calls the program part
 * (004) makes itself. They are plain stand-ins that let the code run, except the named mutex,
 * which really tells a second process that one is running.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

/* The input panel (soft keyboard): the machine's keyboard does the typing here. */
void SipShowIM(unsigned int flags)
{
    (void)flags;
}

/* One program runs in the foreground here, and its window belongs to the calling process. */
void *GetForegroundWindow(void)
{
    return (void *)1;
}

int GetWindowThreadProcessId(void *window, int *processId)
{
    (void)window;
    if (processId != NULL)
        *processId = (int)getpid();
    return (int)getpid();
}

/* No other program's window is found, so there is none to bring forward. */
void *FindWindow(const void *className, const char *windowName)
{
    (void)className;
    (void)windowName;
    return NULL;
}

int SetForegroundWindow(void *window)
{
    return window != NULL;
}

/*
 * A named mutex exists while a process holds its handle. Here that is an exclusive lock on a
 * file named after the mutex in the temporary folder: the first process takes the lock and keeps
 * it until CloseHandle (or its end); a later one finds it taken and gets error 183
 * (ERROR_ALREADY_EXISTS) as its last error. Ownership within a process is not tracked.
 */
typedef struct
{
    int fd;
} Mutex;

void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
    Mutex *mutex;
    char path[4096];
    const char *folder = getenv("TMPDIR");
    int exists = 0;
    size_t start;

    (void)attributes;
    (void)initialOwner;
    mutex = malloc(sizeof(Mutex));
    if (mutex == NULL)
        return NULL;
    mutex->fd = -1;
    if (name != NULL && name[0] != '\0')
    {
        snprintf(path, sizeof path, "%s/coredll-mutex-", folder != NULL && folder[0] != '\0' ? folder : "/tmp");
        start = strlen(path);
        snprintf(path + start, sizeof path - start, "%s", name);
        for (char *c = path + start; *c != '\0'; c++)
            if (*c == '/')
                *c = '_';
        mutex->fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
        if (mutex->fd < 0)
        {
            int error = errno;
            free(mutex);
            errno = error;
            return NULL;
        }
        if (flock(mutex->fd, LOCK_EX | LOCK_NB) != 0)
        {
            if (errno != EWOULDBLOCK)
            {
                int error = errno;
                close(mutex->fd);
                free(mutex);
                errno = error;
                return NULL;
            }
            exists = 1;
        }
    }
    errno = exists ? ERROR_ALREADY_EXISTS : 0;
    return mutex;
}

int ReleaseMutex(void *handle)
{
    return handle != NULL;
}

int CloseHandle(void *handle)
{
    Mutex *mutex = handle;
    if (mutex == NULL)
        return 0;
    if (mutex->fd >= 0)
        close(mutex->fd);
    free(mutex);
    return 1;
}
