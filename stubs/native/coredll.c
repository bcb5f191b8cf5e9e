/*
 * Stand-in for coredll.dll, the Windows CE system library, built as libcoredll.so.
 * Holds the calls the code makes into coredll.dll. There is no window system behind it: a window
 * here is only a record, keyed by its handle, of what was set on it (window procedure, position,
 * size, text), and one handle has the focus. The engine control's strings come in as UTF-16, as
 * on the device. The program's own calls are plain stand-ins that let the code run, except the
 * named mutex, which really tells a second process that one is running.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define GWL_WNDPROC (-4)

typedef int (*WindowProc)(void *hwnd, uint32_t msg, uint32_t wParam, uint32_t lParam);

struct window {
    void *hwnd;
    intptr_t wndproc;
    int x, y, cx, cy;
    uint16_t *text;
    struct window *next;
};

static struct window *windows;
static void *focus;

/* The record of hwnd, made on first use when create is set; NULL for a null handle. */
static struct window *find_window(void *hwnd, int create)
{
    struct window *w;
    if (hwnd == NULL)
        return NULL;
    for (w = windows; w != NULL; w = w->next)
        if (w->hwnd == hwnd)
            return w;
    if (!create)
        return NULL;
    w = calloc(1, sizeof *w);
    w->hwnd = hwnd;
    w->next = windows;
    windows = w;
    return w;
}

/* ---- Windows (used by the engine control, 002) ---- */

/* Only the window procedure is kept; returns the one it replaces (0 for a window never set). */
intptr_t SetWindowLong(void *hWnd, int nIndex, intptr_t newLong)
{
    struct window *w = find_window(hWnd, 1);
    intptr_t old;
    if (w == NULL || nIndex != GWL_WNDPROC)
        return 0;
    old = w->wndproc;
    w->wndproc = newLong;
    return old;
}

int CallWindowProc(WindowProc prevWndProc, void *hWnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
    if (prevWndProc == NULL)
        return 0;
    return prevWndProc(hWnd, msg, wParam, lParam);
}

/* There is no Z order here, so hWndInsertAfter and the flags change nothing. */
int SetWindowPos(void *hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint32_t flags)
{
    struct window *w = find_window(hWnd, 1);
    (void)hWndInsertAfter;
    (void)flags;
    if (w == NULL)
        return 0;
    w->x = x;
    w->y = y;
    w->cx = cx;
    w->cy = cy;
    return 1;
}

int SetWindowText(void *hWnd, const uint16_t *text)
{
    struct window *w = find_window(hWnd, 1);
    size_t n = 0;
    if (w == NULL)
        return 0;
    while (text != NULL && text[n] != 0)
        n++;
    free(w->text);
    w->text = calloc(n + 1, sizeof(uint16_t));
    if (n > 0)
        memcpy(w->text, text, n * sizeof(uint16_t));
    return 1;
}

/* Returns the handle that had the focus before. */
void *SetFocus(void *hWnd)
{
    void *previous = focus;
    focus = hWnd;
    return previous;
}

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
