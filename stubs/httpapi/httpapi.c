/*
 * Stand-in for Windows' httpapi.dll (HTTP Server API), for running NHIFServices under Mono on Linux.
 * It has only the four calls that NHIFServices.Util.HttpApi makes, for URL reservations (URL ACLs),
 * and keeps the reservations in a plain text file, one "URL<TAB>SDDL" a line: the file that the
 * environment variable HTTPAPI_URLACL_FILE names, else /var/tmp/httpapi-urlacl.txt.
 * Strings cross the boundary as UTF-16, as on Windows. Build: gcc -shared -fPIC -o libhttpapi.so httpapi.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define NO_ERROR 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_ALREADY_EXISTS 183
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_WRITE_FAULT 29

#define HttpServiceConfigUrlAclInfo 2
#define HttpServiceConfigQueryExact 0
#define HttpServiceConfigQueryNext 1

typedef uint16_t WCHAR;
typedef struct { uint16_t major, minor; } HTTPAPI_VERSION;
typedef struct { WCHAR *pUrlPrefix; WCHAR *pStringSecurityDescriptor; } URLACL_SET;
typedef struct { int32_t QueryDesc; WCHAR *pUrlPrefix; uint32_t dwToken; } URLACL_QUERY;

static const char *store_path(void)
{
    const char *path = getenv("HTTPAPI_URLACL_FILE");
    return path && *path ? path : "/var/tmp/httpapi-urlacl.txt";
}

/* UTF-16 (BMP) to UTF-8 */
static char *to_utf8(const WCHAR *w)
{
    size_t n = 0, i = 0;
    while (w && w[n]) n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (; i < n; i++) {
        WCHAR c = w[i];
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

/* UTF-8 (BMP) to UTF-16 at out; returns the count of code units written, the terminator included */
static size_t to_utf16(const char *s, WCHAR *out)
{
    size_t n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        WCHAR c;
        if (*p < 0x80) c = *p++;
        else if (*p < 0xE0) { c = (WCHAR)(((p[0] & 0x1F) << 6) | (p[1] & 0x3F)); p += 2; }
        else { c = (WCHAR)(((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F)); p += 3; }
        if (out) out[n] = c;
        n++;
    }
    if (out) out[n] = 0;
    return n + 1;
}

/* Reads the index-th reservation, or the one whose URL is url; 1 when found */
static int find(uint32_t index, const char *url, char *line, size_t size, char **sddl)
{
    FILE *f = fopen(store_path(), "r");
    uint32_t i = 0;
    if (!f) return 0;
    while (fgets(line, (int)size, f)) {
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        tab[strcspn(tab + 1, "\r\n") + 1] = 0;
        if (url ? strcasecmp(line, url) == 0 : i == index) {
            *sddl = tab + 1;
            fclose(f);
            return 1;
        }
        i++;
    }
    fclose(f);
    return 0;
}

uint32_t HttpInitialize(HTTPAPI_VERSION version, uint32_t flags, void *reserved)
{
    return version.major == 1 || version.major == 2 ? NO_ERROR : ERROR_INVALID_PARAMETER;
}

uint32_t HttpTerminate(uint32_t flags, void *reserved)
{
    return NO_ERROR;
}

uint32_t HttpQueryServiceConfiguration(void *service, int32_t configId, void *input, uint32_t inputLength,
                                       void *output, uint32_t outputLength, uint32_t *returnLength, void *overlapped)
{
    URLACL_QUERY *query = input;
    char line[4096], *sddl, *url = NULL;
    int found;
    if (configId != HttpServiceConfigUrlAclInfo || !query || inputLength < sizeof(URLACL_QUERY))
        return ERROR_INVALID_PARAMETER;
    if (query->QueryDesc == HttpServiceConfigQueryExact) {
        if (!query->pUrlPrefix) return ERROR_INVALID_PARAMETER;
        url = to_utf8(query->pUrlPrefix);
        found = find(0, url, line, sizeof line, &sddl);
        free(url);
        if (!found) return ERROR_FILE_NOT_FOUND;
    } else if (query->QueryDesc == HttpServiceConfigQueryNext) {
        if (!find(query->dwToken, NULL, line, sizeof line, &sddl)) return ERROR_NO_MORE_ITEMS;
    } else {
        return ERROR_INVALID_PARAMETER;
    }
    size_t urlUnits = to_utf16(line, NULL), sddlUnits = to_utf16(sddl, NULL);
    uint32_t needed = (uint32_t)(sizeof(URLACL_SET) + (urlUnits + sddlUnits) * sizeof(WCHAR));
    if (returnLength) *returnLength = needed;
    if (!output || outputLength < needed) return ERROR_INSUFFICIENT_BUFFER;
    URLACL_SET *set = output;
    set->pUrlPrefix = (WCHAR *)(set + 1);
    set->pStringSecurityDescriptor = set->pUrlPrefix + urlUnits;
    to_utf16(line, set->pUrlPrefix);
    to_utf16(sddl, set->pStringSecurityDescriptor);
    return NO_ERROR;
}

uint32_t HttpSetServiceConfiguration(void *service, int32_t configId, void *info, uint32_t length, void *overlapped)
{
    URLACL_SET *set = info;
    char line[4096], *sddl;
    if (configId != HttpServiceConfigUrlAclInfo || !set || length < sizeof(URLACL_SET)
        || !set->pUrlPrefix || !set->pStringSecurityDescriptor)
        return ERROR_INVALID_PARAMETER;
    char *url = to_utf8(set->pUrlPrefix), *acl = to_utf8(set->pStringSecurityDescriptor);
    uint32_t result = NO_ERROR;
    FILE *f;
    if (find(0, url, line, sizeof line, &sddl))
        result = ERROR_ALREADY_EXISTS;
    else if (!(f = fopen(store_path(), "a")))
        result = ERROR_WRITE_FAULT;
    else {
        fprintf(f, "%s\t%s\n", url, acl);
        fclose(f);
    }
    free(url);
    free(acl);
    return result;
}
