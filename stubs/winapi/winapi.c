/*
 * Stand-in for the few Windows API calls the program makes through DllImport:
 * wininet.dll (InternetGetConnectedState, InternetSetCookie, InternetGetCookie),
 * winmm.dll (PlaySound) and kernel32.dll (GetLastError).
 * build.sh compiles this one file into libwininet.so, libwinmm.so and libkernel32.so.
 * Strings arrive as UTF-8 char* (Mono on Linux marshals CharSet.Auto that way).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259

struct cookie
{
    char *scope;
    char *name;
    char *value;
    struct cookie *next;
};

static struct cookie *cookies;
static __thread int last_error;

static int fail(int code)
{
    last_error = code;
    return 0;
}

/* Scheme, host and the directory part of the path: "http://h/a/b.html?x" -> "http://h/a/". */
static char *scope_of(const char *url)
{
    const char *host = strstr(url, "://");
    const char *end = url + strcspn(url, "?#");
    const char *path = host ? strchr(host + 3, '/') : NULL;
    size_t len;
    char *scope;
    if (host == NULL)
    {
        return NULL;
    }
    if (path == NULL || path > end)
    {
        len = (size_t)(end - url);
        scope = malloc(len + 2);
        memcpy(scope, url, len);
        strcpy(scope + len, "/");
        return scope;
    }
    while (end > path && end[-1] != '/')
    {
        end--;
    }
    len = (size_t)(end - url);
    scope = malloc(len + 1);
    memcpy(scope, url, len);
    scope[len] = '\0';
    return scope;
}

static char *copy(const char *s, size_t len)
{
    char *r = malloc(len + 1);
    memcpy(r, s, len);
    r[len] = '\0';
    return r;
}

int InternetGetConnectedState(int *flags, int reserved)
{
    (void)reserved;
    if (flags != NULL)
    {
        *flags = 0x02;
    }
    return 1;
}

int InternetSetCookie(const char *url, const char *name, const char *data)
{
    char *scope;
    const char *value;
    size_t value_len;
    char *key;
    struct cookie *c;
    if (url == NULL || data == NULL || (scope = scope_of(url)) == NULL)
    {
        return fail(ERROR_INVALID_PARAMETER);
    }
    value = data;
    if (name == NULL || *name == '\0')
    {
        const char *eq = strchr(data, '=');
        if (eq == NULL)
        {
            free(scope);
            return fail(ERROR_INVALID_PARAMETER);
        }
        key = copy(data, (size_t)(eq - data));
        value = eq + 1;
    }
    else
    {
        key = copy(name, strlen(name));
    }
    value_len = strcspn(value, ";");
    for (c = cookies; c != NULL; c = c->next)
    {
        if (strcmp(c->scope, scope) == 0 && strcmp(c->name, key) == 0)
        {
            free(c->value);
            c->value = copy(value, value_len);
            free(scope);
            free(key);
            return 1;
        }
    }
    c = malloc(sizeof *c);
    c->scope = scope;
    c->name = key;
    c->value = copy(value, value_len);
    c->next = NULL;
    if (cookies == NULL)
    {
        cookies = c;
    }
    else
    {
        struct cookie *last = cookies;
        while (last->next != NULL)
        {
            last = last->next;
        }
        last->next = c;
    }
    return 1;
}

int InternetGetCookie(const char *url, const char *name, char *buffer, int *size)
{
    char *full;
    size_t needed = 1;
    struct cookie *c;
    if (url == NULL || size == NULL || strstr(url, "://") == NULL)
    {
        return fail(ERROR_INVALID_PARAMETER);
    }
    full = copy(url, strcspn(url, "?#"));
    for (c = cookies; c != NULL; c = c->next)
    {
        if (strncmp(full, c->scope, strlen(c->scope)) == 0 && (name == NULL || strcmp(name, c->name) == 0))
        {
            needed += strlen(c->name) + 1 + strlen(c->value) + (needed > 1 ? 2 : 0);
        }
    }
    if (needed == 1)
    {
        free(full);
        return fail(ERROR_NO_MORE_ITEMS);
    }
    if (buffer == NULL || *size < (int)needed)
    {
        *size = (int)needed;
        free(full);
        return buffer == NULL ? 1 : fail(ERROR_INSUFFICIENT_BUFFER);
    }
    buffer[0] = '\0';
    for (c = cookies; c != NULL; c = c->next)
    {
        if (strncmp(full, c->scope, strlen(c->scope)) == 0 && (name == NULL || strcmp(name, c->name) == 0))
        {
            if (buffer[0] != '\0')
            {
                strcat(buffer, "; ");
            }
            strcat(buffer, c->name);
            strcat(buffer, "=");
            strcat(buffer, c->value);
        }
    }
    *size = (int)needed - 1;
    free(full);
    return 1;
}

int PlaySound(const char *file, int module, int flags)
{
    (void)file;
    (void)module;
    (void)flags;
    return 1;
}

int WinApiStandInLastError(void)
{
    return last_error;
}

/* The three libraries are separate copies: read the error kept by libwininet.so beside this one. */
int GetLastError(void)
{
    Dl_info info;
    if (dladdr((void *)GetLastError, &info) && info.dli_fname != NULL && strlen(info.dli_fname) < 4000)
    {
        char path[4096];
        char *slash;
        void *lib;
        strcpy(path, info.dli_fname);
        slash = strrchr(path, '/');
        strcpy(slash != NULL ? slash + 1 : path, "libwininet.so");
        lib = dlopen(path, RTLD_LAZY | RTLD_NOLOAD);
        if (lib != NULL)
        {
            int (*read)(void) = (int (*)(void))dlsym(lib, "WinApiStandInLastError");
            int code = read != NULL ? read() : last_error;
            dlclose(lib);
            return code;
        }
    }
    return last_error;
}
