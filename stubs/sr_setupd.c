/* Stand-in for the device maker's native library sr_setupd.dll, not that library: a small
 * working replacement written from CommandClass's calls. It sends the library's JSON commands
 * over UDP to a device (or to the broadcast address, SR_BROADCAST, 127.255.255.255 when unset)
 * and hands back the reply. A returned string stays valid until the next call. */
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

static int port = 65276;
static char *last_reply;

const char *sr_setPort(int new_port)
{
    port = new_port;
    return NULL;
}

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

static const char *keep(char *reply)
{
    free(last_reply);
    last_reply = reply;
    return reply;
}

/* Sends json to ip, or to the broadcast address when ip is NULL; returns the socket, or -1. */
static int send_json(const char *ip, const char *json)
{
    const char *broadcast = getenv("SR_BROADCAST");
    struct sockaddr_in to = { .sin_family = AF_INET, .sin_port = htons(port) };
    int on = 1, s = socket(AF_INET, SOCK_DGRAM, 0);
    if (s < 0)
        return -1;
    setsockopt(s, SOL_SOCKET, SO_BROADCAST, &on, sizeof on);
    if (!ip)
        ip = broadcast && *broadcast ? broadcast : "127.255.255.255";
    if (inet_pton(AF_INET, ip, &to.sin_addr) != 1
        || sendto(s, json, strlen(json), 0, (struct sockaddr *)&to, sizeof to) < 0) {
        close(s);
        return -1;
    }
    return s;
}

/* Waits until the deadline for one datagram; returns it as a new string, or NULL. */
static char *receive(int s, long long deadline)
{
    static char buf[65536];
    struct pollfd p = { .fd = s, .events = POLLIN };
    for (;;) {
        long long left = deadline - now_ms();
        int ready = left > 0 ? poll(&p, 1, (int)left) : 0;
        if (ready > 0)
            break;
        if (ready == 0 || errno != EINTR)
            return NULL;
    }
    ssize_t n = recv(s, buf, sizeof buf - 1, 0);
    if (n < 0)
        return NULL;
    buf[n] = 0;
    return strdup(buf);
}

const char *sr_command(const char *ip, const char *id, const char *json)
{
    (void)id; /* the command's JSON names the device; only it answers a broadcast */
    int s = send_json(ip, json);
    if (s < 0)
        return keep(NULL);
    char *reply = receive(s, now_ms() + 2000);
    close(s);
    return keep(reply);
}

const char *sr_scan(const char *ip, const char *id, int timeout)
{
    char scan[256] = "{\"command\":\"scan\"}";
    if (id)
        snprintf(scan, sizeof scan, "{\"command\":\"scan\",\"id\":\"%s\"}", id);
    int s = send_json(ip, scan);
    if (s < 0)
        return keep(NULL);
    long long deadline = now_ms() + timeout;
    char *reply = receive(s, deadline);
    if (ip) {
        close(s);
        return keep(reply);
    }
    size_t len = strlen("{\"items\":[");
    char *items = malloc(len + 3);
    strcpy(items, "{\"items\":[");
    for (; reply; reply = receive(s, deadline)) {
        items = realloc(items, len + strlen(reply) + 4);
        if (items[len - 1] != '[')
            items[len++] = ',';
        strcpy(items + len, reply);
        len += strlen(reply);
        free(reply);
    }
    strcpy(items + len, "]}");
    close(s);
    return keep(items);
}
