/* Stand-in for NetworkAsync, the phone's native HTTP library: only the functions the program
 * calls. StartConnectionSyncWithCheck sends the request over TCP to the server set with
 * SetServerURL ("host" or "host:port") and returns the reply's body, kept until the next request.
 * ReleaseNetworkConnection ends a request in flight, and IsForcedToQuit then answers true.
 * A call interrupted by a signal (Mono's garbage collector stops threads with them) is retried;
 * a connect goes on being asked until it has succeeded or failed. */
#include <errno.h>
#include <netdb.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

static char server[256];
static char method[16] = "POST";
static char *path = 0;
static char *body = 0;
static int bodyLength = 0;
static volatile int sock = -1;
static volatile int forcedToQuit = 0;

int Init(void *hwnd)
{
    forcedToQuit = 0;
    return 1;
}

int SetCBMessages(int respMsg, int errMsg) { return 1; }

int SetServerURL(const char *url)
{
    snprintf(server, sizeof server, "%s", url);
    return 1;
}

int SetPostParameters(const char *lpMethod, const char *content)
{
    int i;
    for (i = 0; lpMethod[i] != 0 && i < (int)sizeof method - 1; i++)
        method[i] = lpMethod[i] >= 'a' && lpMethod[i] <= 'z' ? lpMethod[i] - 32 : lpMethod[i];
    method[i] = 0;
    free(path);
    path = malloc(strlen(content) + 2);
    sprintf(path, "%s%s", content[0] == '/' ? "" : "/", content);
    return 1;
}

static int Connect(void)
{
    char host[256];
    const char *port = "80";
    char *colon;
    struct addrinfo hints, *found, *a;
    struct timeval timeout = { 15, 0 };
    int s = -1, r;
    snprintf(host, sizeof host, "%s", server);
    colon = strchr(host, ':');
    if (colon != 0)
    {
        *colon = 0;
        port = colon + 1;
    }
    memset(&hints, 0, sizeof hints);
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &found) != 0) return -1;
    for (a = found; a != 0; a = a->ai_next)
    {
        s = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (s < 0) continue;
        setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &timeout, sizeof timeout);
        while ((r = connect(s, a->ai_addr, a->ai_addrlen)) != 0 && (errno == EINTR || errno == EALREADY)) ;
        if (r == 0 || errno == EISCONN) break;
        close(s);
        s = -1;
    }
    freeaddrinfo(found);
    return s;
}

void *StartConnectionSyncWithCheck(void)
{
    char *request, *reply = 0, *start;
    int length = 0, n;
    char chunk[4096];
    free(body);
    body = 0;
    bodyLength = 0;
    if (forcedToQuit || path == 0) return 0;
    sock = Connect();
    if (sock < 0) return 0;
    request = malloc(strlen(path) + strlen(server) + 128);
    sprintf(request, "%s %s HTTP/1.0\r\nHost: %s\r\nContent-Length: 0\r\nConnection: close\r\n\r\n", method, path, server);
    while (send(sock, request, strlen(request), 0) < 0 && errno == EINTR) ;
    free(request);
    while ((n = recv(sock, chunk, sizeof chunk, 0)) > 0 || (n < 0 && errno == EINTR))
    {
        if (n < 0) continue;
        reply = realloc(reply, length + n + 1);
        memcpy(reply + length, chunk, n);
        length += n;
    }
    close(sock);
    sock = -1;
    if (reply == 0) return 0;
    reply[length] = 0;
    start = strstr(reply, "\r\n\r\n");
    if (forcedToQuit || start == 0 || strncmp(reply, "HTTP/1.", 7) != 0 || strncmp(reply + 9, "200", 3) != 0)
    {
        free(reply);
        return 0;
    }
    start += 4;
    bodyLength = length - (int)(start - reply);
    body = malloc(bodyLength + 1);
    memcpy(body, start, bodyLength + 1);
    free(reply);
    return bodyLength > 0 ? body : 0;
}

int GetRespDataLength(void) { return bodyLength; }

int ReleaseNetworkConnection(void)
{
    forcedToQuit = 1;
    if (sock >= 0) shutdown(sock, SHUT_RDWR);
    return 1;
}

int IsForcedToQuit(void) { return forcedToQuit; }
