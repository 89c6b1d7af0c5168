/* Stands in for pipeipc.dll, the host application's pipe client (KPipeDispatcher imports it): just CltConnectServer,
   CltComunicate and CltDisConnect, over the abstract Unix socket "pipeipc/<server name>" where the task server
   (stubs/taskserver.py) listens. Each message ends with a NUL byte. Built into svtcore's output folder as pipeipc.dll.so. */
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

static char *g_reply = NULL;
static size_t g_capacity = 0;

/* a client id above 0 (the socket + 1), or 0 when nobody listens */
int CltConnectServer(const char *name)
{
    struct sockaddr_un addr;
    socklen_t len;
    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0)
        return 0;

    memset(&addr, 0, sizeof(addr));
    addr.sun_family = AF_UNIX;
    len = (socklen_t)(offsetof(struct sockaddr_un, sun_path) + 1 +
                      snprintf(addr.sun_path + 1, sizeof(addr.sun_path) - 1, "pipeipc/%s", name));
    if (connect(fd, (struct sockaddr *)&addr, len) != 0)
    {
        close(fd);
        return 0;
    }
    return fd + 1;
}

/* sends the request and returns the reply, valid until the next call; "" when the server is gone */
const char *CltComunicate(int id, const char *request)
{
    size_t used = 0, left = strlen(request) + 1;
    const char *p = request;
    char c;

    while (left > 0)
    {
        ssize_t n = send(id - 1, p, left, MSG_NOSIGNAL);
        if (n <= 0)
            return "";
        p += n;
        left -= (size_t)n;
    }

    while (recv(id - 1, &c, 1, 0) == 1 && c != '\0')
    {
        if (used + 1 >= g_capacity)
        {
            g_capacity = g_capacity ? g_capacity * 2 : 4096;
            g_reply = realloc(g_reply, g_capacity);
        }
        g_reply[used++] = c;
    }
    if (used == 0)
        return "";
    g_reply[used] = '\0';
    return g_reply;
}

void CltDisConnect(int id)
{
    if (id > 0)
        close(id - 1);
}
