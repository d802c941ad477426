/*
 * Replacement for Cyneto.dll, the scale maker's native library, which can't be had here.
 * Only ItemsSend: it sends every item to each scale's address and transmit port in the device
 * stand-in's wire format ("@#@", a command byte, '\n'-separated UTF-8 fields, "##"), waits for
 * each Net_Cmd_Data_Pack_OK, and returns "OK" or the addresses of the scales that failed,
 * separated by ';'. The structs are laid out as scale_send_data declares DibalScale and
 * DibalItem; their LPWStr fields are UTF-16.
 * Built with: gcc -shared -fPIC -o libCyneto.so cyneto.c
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

#define NET_CMD_UPDATE_PLU 100
#define NET_CMD_UPDATE_PLU_LAST 116
#define NET_CMD_DATA_PACK_OK 51

typedef struct {
    int masterAddress;
    const uint16_t *IpAddress;
    int txPort;
    int rxPort;
    const uint16_t *model;
    const uint16_t *display;
    const uint16_t *section;
    int group;
    const uint16_t *logsPath;
} DibalScale;

typedef struct {
    int code;
    int directKey;
    double price;
    const uint16_t *itemName;
    int type;
    int section;
    const uint16_t *expiryDate;
    int alterPrice;
    int number;
    int priceFactor;
    const uint16_t *textG;
    const uint16_t *barcode;
} DibalItem;

/* Appends a UTF-16 text as UTF-8. */
static size_t append_utf8(char *out, size_t at, const uint16_t *text)
{
    for (; text && *text; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80) out[at++] = (char)c;
        else if (c < 0x800) { out[at++] = 0xC0 | (c >> 6); out[at++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[at++] = 0xE0 | (c >> 12); out[at++] = 0x80 | ((c >> 6) & 0x3F); out[at++] = 0x80 | (c & 0x3F); }
        else { out[at++] = 0xF0 | (c >> 18); out[at++] = 0x80 | ((c >> 12) & 0x3F); out[at++] = 0x80 | ((c >> 6) & 0x3F); out[at++] = 0x80 | (c & 0x3F); }
    }
    out[at] = 0;
    return at;
}

static int utf16_length(const uint16_t *text)
{
    int n = 0;
    while (text && text[n]) n++;
    return n;
}

/* Reads one reply packet and tells whether it is Net_Cmd_Data_Pack_OK. */
static int read_ok(int s)
{
    char reply[64];
    size_t n = 0;
    while (n < sizeof reply - 1 && recv(s, reply + n, 1, 0) == 1) {
        n++;
        if (n > 5 && reply[n - 1] == '#' && reply[n - 2] == '#')
            return memcmp(reply, "@#@", 3) == 0 && (unsigned char)reply[3] == NET_CMD_DATA_PACK_OK;
    }
    return 0;
}

static int send_items(const DibalScale *scale, const DibalItem *items, int numberItems, int closeTime)
{
    char address[64];
    struct sockaddr_in to = { .sin_family = AF_INET, .sin_port = htons((uint16_t)scale->txPort) };
    struct timeval timeout = { .tv_sec = closeTime };
    int s, i, ok = 1;
    append_utf8(address, 0, scale->IpAddress);
    if (inet_pton(AF_INET, address, &to.sin_addr) != 1 || (s = socket(AF_INET, SOCK_STREAM, 0)) < 0)
        return 0;
    setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &timeout, sizeof timeout);
    setsockopt(s, SOL_SOCKET, SO_SNDTIMEO, &timeout, sizeof timeout);
    if (connect(s, (struct sockaddr *)&to, sizeof to) != 0)
        ok = 0;
    for (i = 0; ok && i < numberItems; i++) {
        const DibalItem *item = &items[i];
        size_t size = 128 + 4 * (utf16_length(item->itemName) + utf16_length(item->barcode) + utf16_length(item->expiryDate));
        char *packet = malloc(size);
        size_t at = (size_t)sprintf(packet, "@#@%c\n%d\n%d\n", i == numberItems - 1 ? NET_CMD_UPDATE_PLU_LAST : NET_CMD_UPDATE_PLU,
                                    item->code, item->directKey);
        at = append_utf8(packet, at, item->itemName);
        at += (size_t)sprintf(packet + at, "\n%.0f\n%d\n", item->price, item->type);
        at = append_utf8(packet, at, item->barcode);
        packet[at++] = '\n';
        at = append_utf8(packet, at, item->expiryDate);
        at += (size_t)sprintf(packet + at, "##");
        ok = send(s, packet, at, MSG_NOSIGNAL) == (ssize_t)at && read_ok(s);
        free(packet);
    }
    close(s);
    return ok;
}

/* The returned text is malloc'ed: the caller's marshaller frees it. */
char *ItemsSend(const DibalScale *myScales, int numberScales, const DibalItem *myItems, int numberItems, int showWindow, int closeTime)
{
    char *failed = calloc((size_t)numberScales + 1, 64);
    int i;
    (void)showWindow;
    for (i = 0; i < numberScales; i++) {
        if (send_items(&myScales[i], myItems, numberItems, closeTime))
            continue;
        if (*failed)
            strcat(failed, ";");
        append_utf8(failed, strlen(failed), myScales[i].IpAddress);
    }
    if (!*failed)
        strcpy(failed, "OK");
    return failed;
}
