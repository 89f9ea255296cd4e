/* Stand-in for ParseDLL, the phone's native parser of resolver text replies. Its payload form
 * is this stand-in's own, written into the resolver stand-in's registry: a three-letter kind, a
 * separator (':' or '|'), then "title;field;field;..." in the field order of the program's
 * IMODE_* class for that kind. GetData returns that class's record: each field NUL-padded to its
 * CVAR length, ints as 4 little-endian bytes; TEL is the number alone. Anything else gives no
 * record. No code is encoded here: im_status is false and no new value or provider id is set. */
#include <stdlib.h>
#include <string.h>

/* A field's length in the record; 0 marks a 4-byte int. */
#define INT 0

typedef struct
{
    const char *kind;
    int serviceType;
    int fields[12];
    int count;
} Layout;

static const Layout layouts[] = {
    { "TEL", 1, { 30 }, 1 },
    { "VCD", 2, { 64, 30, 30, 128, 128, 256, 100, 12 }, 8 },
    { "SMS", 3, { 30, 256 }, 2 },
    { "WEB", 4, { 256, INT }, 2 },
    { "MMS", 5, { 128, 100, 256 }, 3 },
    { "EML", 6, { 128, 100, 256 }, 3 },
    { "CAL", 7, { 100, 12, 12, 64, 256 }, 5 },
    { "NTE", 8, { 100, 256, 12 }, 3 },
    { "JAV", 9, { 256, 256, 256 }, 3 },
    { "VIS", 10, { 30 }, 1 },
    { "CPN", 11, { 0 }, 0 },
    { "MNU", 12, { INT, 30, 256, 30, 64, INT, 256, 256 }, 8 },
    { "DTF", 13, { 64, 64, 256, 30, 128, 2, 64, INT, 256, 64, 256 }, 11 },
    { "TKT", 14, { 0 }, 0 },
};

static unsigned char record[2048];
static char title[100];

void *GetData(const unsigned char *barcode, int format, int length, int *size, int *serviceType,
              int *barcodeType, void **newValue, void **titlePtr, void **providerId, int *imStatus, int useEnc)
{
    char *text, *field, *next;
    const Layout *layout = 0;
    int i, at = 0, n;
    *imStatus = 0;
    if (length < 4 || (barcode[3] != ':' && barcode[3] != '|')) return 0;
    for (i = 0; i < (int)(sizeof layouts / sizeof layouts[0]); i++)
        if (memcmp(barcode, layouts[i].kind, 3) == 0) layout = &layouts[i];
    if (layout == 0) return 0;

    text = malloc(length - 3);
    memcpy(text, barcode + 4, length - 4);
    text[length - 4] = 0;
    memset(record, 0, sizeof record);
    memset(title, 0, sizeof title);
    next = strchr(text, ';');
    if (next != 0) *next++ = 0;
    strncpy(title, text, sizeof title - 1);
    for (i = 0; i < layout->count; i++)
    {
        field = next != 0 ? next : "";
        next = strchr(field, ';');
        if (next != 0) *next++ = 0;
        if (layout->fields[i] == INT)
        {
            n = atoi(field);
            record[at] = n & 0xFF;
            record[at + 1] = (n >> 8) & 0xFF;
            record[at + 2] = (n >> 16) & 0xFF;
            record[at + 3] = (n >> 24) & 0xFF;
            at += 4;
        }
        else
        {
            strncpy((char *)record + at, field, layout->fields[i]);
            at += layout->fields[i];
        }
    }
    if (layout->serviceType == 1) at = (int)strnlen((char *)record, 30);
    free(text);
    *size = at;
    *serviceType = layout->serviceType;
    *titlePtr = title;
    return record;
}
