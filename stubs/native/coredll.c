/*
 * Stand-in for coredll.dll, the Windows CE system library, built as libcoredll.so.
 * Holds the calls the code makes into coredll.dll. There is no window system behind it: a window
 * here is only a record, keyed by its handle, of what was set on it (window procedure, position,
 * size, text), and one handle has the focus. Strings come in as UTF-16, as on the device.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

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

/* A LONG is 32 bits on the device, and the managed side reads an int. */
int32_t GetWindowLong(void *hWnd, int nIndex)
{
    struct window *w = find_window(hWnd, 0);
    if (w == NULL || nIndex != GWL_WNDPROC)
        return 0;
    return (int32_t)w->wndproc;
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
