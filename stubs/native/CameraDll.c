/* Stand-in for CameraDll, the phone's camera and code decoder (a device that does not exist
 * here). It "sees" the codes that the user writes into a text file, one a line: the decoder
 * type as CVAR numbers it (200 QR, 201 Data Matrix, 202 EZcode, 203 and 204 their S forms), a
 * space, then the code's text. The file is named by LORSANO_CAMERA_FILE (default camera.txt in
 * the working folder); lines already in it when the camera first starts are not seen. Each line
 * goes to one caller only, though the program may poll from two threads at once. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define RESULT_SIZE 4096

static volatile int running = 0;
static volatile int paused = 0;
static long offset = -1;
static int allowedCodes = 0;
static char result[RESULT_SIZE];
static pthread_mutex_t reading = PTHREAD_MUTEX_INITIALIZER;

static const char *CameraFile(void)
{
    const char *name = getenv("LORSANO_CAMERA_FILE");
    return name != 0 && name[0] != 0 ? name : "camera.txt";
}

static long FileEnd(void)
{
    FILE *f = fopen(CameraFile(), "r");
    long end = 0;
    if (f == 0) return 0;
    fseek(f, 0, SEEK_END);
    end = ftell(f);
    fclose(f);
    return end;
}

int Init(void *hwnd, int screenKey, int verNum, int codes)
{
    if (offset < 0) offset = FileEnd();
    allowedCodes = codes;
    running = 1;
    paused = 0;
    return 0;
}

/* Reads the next whole line after offset into line; returns 0 when there is none yet. */
static int NextLine(char *line, int size)
{
    FILE *f = fopen(CameraFile(), "r");
    int got = 0;
    if (f == 0) return 0;
    fseek(f, 0, SEEK_END);
    if (ftell(f) < offset) offset = 0; /* the file was written anew */
    fseek(f, offset, SEEK_SET);
    if (fgets(line, size, f) != 0 && strchr(line, '\n') != 0)
    {
        offset = ftell(f);
        got = 1;
    }
    fclose(f);
    return got;
}

int GetStatus(int *decoded, int *codeType, char **buffer)
{
    char line[RESULT_SIZE];
    char *text;
    *decoded = 0;
    if (!running || paused) return 0;
    pthread_mutex_lock(&reading);
    while (NextLine(line, sizeof line))
    {
        line[strcspn(line, "\r\n")] = 0;
        text = strchr(line, ' ');
        if (text == 0) continue;
        memset(result, 0, sizeof result);
        strcpy(result, text + 1);
        *codeType = atoi(line);
        *buffer = result;
        *decoded = 1;
        break;
    }
    pthread_mutex_unlock(&reading);
    return 0;
}

int _PauseCamera(void) { paused = 1; return 0; }

int _ResumeCamera(void) { paused = 0; return 0; }

int _ReleaseCamera(void) { running = 0; return 0; }

int _UpdateAllowedCodes(int codes) { allowedCodes = codes; return 0; }

int ResizeCameraWindow(void) { return 0; }
