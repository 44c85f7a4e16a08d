/*
 * Stand-in for ABSIO.DLL, the VISA I/O library behind 002's AbsIO (a device): the instruments it
 * knows come from the environment variable ABSIO_RESOURCES, entries "resource=model" separated
 * by semicolons, by default one module at PXI0::CHASSIS1::SLOT2::INDEX0::INSTR. A resource that
 * starts with "visa://host:port/" belongs to that remote server; an expression for the server
 * finds only its entries, and a local expression only the others. Only the entry points that
 * AbsIO's callers use are exported, with VISA's status codes and attribute widths.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define EXPORT __attribute__((visibility("default")))
#if defined(__i386__)
#define VI_CALL __attribute__((stdcall))
#else
#define VI_CALL
#endif

#define VI_SUCCESS 0
#define VI_ERROR_INV_OBJECT ((int)0xBFFF000E)
#define VI_ERROR_RSRC_NFOUND ((int)0xBFFF0011)
#define VI_ERROR_NSUP_ATTR ((int)0xBFFF001D)
#define VI_ERROR_ALLOC ((int)0xBFFF003C)
#define VI_ATTR_MODEL_NAME ((int)0xBFFF0077)
#define VI_ATTR_SLOT 0x3FFF00E8
#define VI_ATTR_PXI_CHASSIS 0x3FFF0206

#define TEXT 256 /* the capacity of AbsIO's StringBuilder buffers */
#define DEFAULT_RM 1
#define FIRST_HANDLE 0x100
#define HANDLES 64
#define DEFAULT_RESOURCES "PXI0::CHASSIS1::SLOT2::INDEX0::INSTR=M9164A"

/* An open instrument session (found == NULL), or a find list walked by viFindNext. */
struct handle
{
    int used;
    char resource[TEXT], model[TEXT];
    char (*found)[TEXT];
    int count, next;
};

static struct handle handles[HANDLES];

static void copy_text(char *to, const char *from, size_t length)
{
    if (length >= TEXT)
        length = TEXT - 1;
    memcpy(to, from, length);
    to[length] = '\0';
}

/* The length of "visa://host:port/" at the start of a name, 0 for a local one. */
static size_t server_length(const char *name)
{
    const char *slash;
    if (strncasecmp(name, "visa://", 7) != 0 || (slash = strchr(name + 7, '/')) == NULL)
        return 0;
    return (size_t)(slash + 1 - name);
}

/* VISA pattern match, ignoring case: '?' is any one character, '*' repeats what precedes it. */
static int matches(const char *pattern, const char *text)
{
    if (*pattern == '\0')
        return *text == '\0';
    int any = *pattern == '?';
    char atom = (char)tolower((unsigned char)*pattern);
    if (pattern[1] == '*')
    {
        for (;; text++)
        {
            if (matches(pattern + 2, text))
                return 1;
            if (*text == '\0' || (!any && tolower((unsigned char)*text) != atom))
                return 0;
        }
    }
    return *text != '\0' && (any || tolower((unsigned char)*text) == atom) && matches(pattern + 1, text + 1);
}

/* Calls visit for each "resource=model" entry of ABSIO_RESOURCES until it answers nonzero. */
static int for_each_resource(int (*visit)(const char *resource, size_t resource_length, const char *model, size_t model_length, void *context), void *context)
{
    const char *list = getenv("ABSIO_RESOURCES");
    if (list == NULL)
        list = DEFAULT_RESOURCES;
    while (*list != '\0')
    {
        size_t length = strcspn(list, ";");
        const char *equals = memchr(list, '=', length);
        if (equals != NULL && visit(list, (size_t)(equals - list), equals + 1, length - (size_t)(equals + 1 - list), context))
            return 1;
        list += length + (list[length] == ';');
    }
    return 0;
}

static int new_handle(void)
{
    for (int i = 0; i < HANDLES; i++)
        if (!handles[i].used)
        {
            memset(&handles[i], 0, sizeof handles[i]);
            handles[i].used = 1;
            return i;
        }
    return -1;
}

static struct handle *get_handle(int vi)
{
    int i = vi - FIRST_HANDLE;
    return i >= 0 && i < HANDLES && handles[i].used ? &handles[i] : NULL;
}

EXPORT int aioOpenLibrary(const char *library)
{
    (void)library;
    return VI_SUCCESS;
}

EXPORT int VI_CALL viOpenDefaultRM(int *sesn)
{
    *sesn = DEFAULT_RM;
    return VI_SUCCESS;
}

struct find
{
    const char *expr;
    size_t server;
    struct handle *list;
};

static int add_match(const char *resource, size_t resource_length, const char *model, size_t model_length, void *context)
{
    struct find *find = context;
    char name[TEXT];
    (void)model;
    (void)model_length;
    copy_text(name, resource, resource_length);
    if (server_length(name) != find->server || strncasecmp(name, find->expr, find->server) != 0
        || !matches(find->expr + find->server, name + find->server))
        return 0;
    char (*grown)[TEXT] = realloc(find->list->found, (size_t)(find->list->count + 1) * TEXT);
    if (grown == NULL)
        return 1;
    find->list->found = grown;
    strcpy(grown[find->list->count++], name);
    return 0;
}

EXPORT int VI_CALL viFindRsrc(int sesn, const char *expr, int *vi, int *retCount, char *desc)
{
    *vi = 0;
    *retCount = 0;
    if (sesn != DEFAULT_RM)
        return VI_ERROR_INV_OBJECT;
    int i = new_handle();
    if (i < 0)
        return VI_ERROR_ALLOC;
    struct find find = { expr, server_length(expr), &handles[i] };
    for_each_resource(add_match, &find);
    if (handles[i].count == 0)
    {
        handles[i].used = 0;
        return VI_ERROR_RSRC_NFOUND;
    }
    strcpy(desc, handles[i].found[0]);
    handles[i].next = 1;
    *vi = FIRST_HANDLE + i;
    *retCount = handles[i].count;
    return VI_SUCCESS;
}

EXPORT int VI_CALL viFindNext(int vi, char *desc)
{
    struct handle *list = get_handle(vi);
    if (list == NULL || list->found == NULL)
        return VI_ERROR_INV_OBJECT;
    if (list->next >= list->count)
        return VI_ERROR_RSRC_NFOUND;
    strcpy(desc, list->found[list->next++]);
    return VI_SUCCESS;
}

/* Interface type and number from the name's leading letters and digits; no name has an alias. */
EXPORT int VI_CALL viParseRsrcEx(int sesn, const char *desc, short *intfType, short *intfNum, char *rsrcClass, char *expandedUnaliasedName, char *aliasIfExists)
{
    static const char *const types[] = { "GPIB-VXI", "GPIB", "VXI", "ASRL", "PXI", "TCPIP", "USB" };
    static const short codes[] = { 3, 1, 2, 4, 5, 6, 7 };
    if (sesn != DEFAULT_RM)
        return VI_ERROR_INV_OBJECT;
    const char *name = desc + server_length(desc);
    for (size_t t = 0; t < sizeof codes / sizeof codes[0]; t++)
        if (strncasecmp(name, types[t], strlen(types[t])) == 0)
        {
            *intfType = codes[t];
            *intfNum = (short)atoi(name + strlen(types[t]));
            break;
        }
    const char *last = strrchr(desc, ':');
    copy_text(rsrcClass, last == NULL ? "" : last + 1, strlen(last == NULL ? "" : last + 1));
    copy_text(expandedUnaliasedName, desc, strlen(desc));
    aliasIfExists[0] = '\0';
    return VI_SUCCESS;
}

static int open_match(const char *resource, size_t resource_length, const char *model, size_t model_length, void *context)
{
    struct handle *session = context;
    if (resource_length != strlen(session->resource) || strncasecmp(resource, session->resource, resource_length) != 0)
        return 0;
    copy_text(session->model, model, model_length);
    return 1;
}

EXPORT int VI_CALL viOpen(int sesn, const char *viDesc, int mode, int timeout, int *vi)
{
    (void)mode;
    (void)timeout;
    *vi = 0;
    if (sesn != DEFAULT_RM)
        return VI_ERROR_INV_OBJECT;
    int i = new_handle();
    if (i < 0)
        return VI_ERROR_ALLOC;
    copy_text(handles[i].resource, viDesc, strlen(viDesc));
    if (!for_each_resource(open_match, &handles[i]))
    {
        handles[i].used = 0;
        return VI_ERROR_RSRC_NFOUND;
    }
    *vi = FIRST_HANDLE + i;
    return VI_SUCCESS;
}

EXPORT int VI_CALL viClose(int vi)
{
    struct handle *handle = get_handle(vi);
    if (vi == DEFAULT_RM)
        return VI_SUCCESS;
    if (handle == NULL)
        return VI_ERROR_INV_OBJECT;
    free(handle->found);
    handle->used = 0;
    return VI_SUCCESS;
}

/* The number after "::<token>" in a PXI resource name, such as 2 for SLOT2; -1 when there is none. */
static int pxi_number(const char *resource, const char *token)
{
    const char *name = resource + server_length(resource);
    size_t length = strlen(token);
    if (strncasecmp(name, "PXI", 3) != 0)
        return -1;
    for (const char *p = strstr(name, "::"); p != NULL; p = strstr(p + 2, "::"))
        if (strncasecmp(p + 2, token, length) == 0 && isdigit((unsigned char)p[2 + length]))
            return atoi(p + 2 + length);
    return -1;
}

EXPORT int VI_CALL viGetAttribute(int vi, int attrName, void *attrValue)
{
    struct handle *session = get_handle(vi);
    if (session == NULL || session->found != NULL)
        return VI_ERROR_INV_OBJECT;
    int number;
    switch (attrName)
    {
    case VI_ATTR_MODEL_NAME:
        strcpy(attrValue, session->model);
        return VI_SUCCESS;
    case VI_ATTR_SLOT:
    case VI_ATTR_PXI_CHASSIS:
        number = pxi_number(session->resource, attrName == VI_ATTR_SLOT ? "SLOT" : "CHASSIS");
        if (number < 0)
            return VI_ERROR_NSUP_ATTR;
        *(int16_t *)attrValue = (int16_t)number;
        return VI_SUCCESS;
    default:
        return VI_ERROR_NSUP_ATTR;
    }
}
