/* Stand-in for coredll, the Windows CE system library: only the functions the program calls.
 * Starting another program (the browser) and playing a sound are printed as one line on
 * standard output; there are no other windows, so no camera program's window is ever found. */
#include <stdio.h>
#include <string.h>

#define SPI_GETPLATFORMTYPE 257
#define SPI_GETOEMINFO 258

static void *capture = 0;

void *GetCapture(void) { return capture; }

void *SetCapture(void *hwnd)
{
    void *old = capture;
    capture = hwnd;
    return old;
}

void *GetWindow(void *hwnd, int cmd) { return 0; }

unsigned short SendMessage(void *hwnd, unsigned short msg, unsigned short wparam, unsigned short lparam)
{
    return 0;
}

int FindWindow(const char *className, const char *windowName) { return 0; }

int SystemParametersInfo(int action, int size, char *buffer, int winIni)
{
    const char *value = action == SPI_GETPLATFORMTYPE ? "PocketPC" : action == SPI_GETOEMINFO ? "stand-in" : 0;
    if (value == 0 || buffer == 0 || size <= (int)strlen(value)) return 0;
    strcpy(buffer, value);
    return 1;
}

int CreateProcess(const char *image, const char *cmdLine, void *pa, void *ta, int inherit, int flags,
                  void *env, void *dir, void *startup, void *procInfo)
{
    printf("device: run %s %s\n", image ? image : "", cmdLine ? cmdLine : "");
    fflush(stdout);
    return 1;
}

int PlaySound(const char *sound, void *module, int flags)
{
    printf("device: sound %s\n", sound ? sound : "");
    fflush(stdout);
    return 1;
}
