/*
 * Stand-in for shlwapi.dll, the Windows library whose PathCombine and PathIsRelative the
 * Communication library calls (BATCH, GETSYSLOG, GETEEPROM, SETEEPROM). Built as libshlwapi.so by
 * the Communication project's build and placed beside the assemblies, where Mono finds it for
 * [DllImport("shlwapi.dll")]. It does the real path work on this platform: '/' and '\' both
 * separate, results use '/'.
 */
#include <stddef.h>
#include <string.h>

#define MAX_PATH 260

static int is_sep(char c)
{
    return c == '/' || c == '\\';
}

/* True unless the path starts with a separator or a drive ("C:"). */
int PathIsRelative(const char *path)
{
    if (path == NULL || path[0] == '\0')
    {
        return 1;
    }
    if (is_sep(path[0]))
    {
        return 0;
    }
    if (((path[0] >= 'A' && path[0] <= 'Z') || (path[0] >= 'a' && path[0] <= 'z')) && path[1] == ':')
    {
        return 0;
    }
    return 1;
}

/*
 * Writes dir joined with file (file alone when it is absolute) into dest, with "." and ".."
 * resolved. Returns dest, or NULL when both are missing or the result does not fit MAX_PATH.
 */
char *PathCombine(char *dest, const char *dir, const char *file)
{
    char joined[2 * MAX_PATH + 2];
    char out[2 * MAX_PATH + 2];
    size_t starts[MAX_PATH];
    size_t depth = 0, len = 0, root = 0, i = 0;

    if (dest == NULL || (dir == NULL && file == NULL))
    {
        return NULL;
    }
    if (dir == NULL || (file != NULL && !PathIsRelative(file)))
    {
        dir = "";
    }
    if (file == NULL)
    {
        file = "";
    }
    if (strlen(dir) + strlen(file) + 2 > sizeof(joined))
    {
        return NULL;
    }
    strcpy(joined, dir);
    if (joined[0] != '\0' && file[0] != '\0')
    {
        strcat(joined, "/");
    }
    strcat(joined, file);

    /* keep the root ("/" or "C:/") */
    if (joined[0] != '\0' && joined[1] == ':')
    {
        out[len++] = joined[0];
        out[len++] = ':';
        i = 2;
    }
    if (is_sep(joined[i]))
    {
        out[len++] = '/';
    }
    root = len;

    while (joined[i] != '\0')
    {
        size_t seg, n;
        while (is_sep(joined[i]))
        {
            i++;
        }
        seg = i;
        while (joined[i] != '\0' && !is_sep(joined[i]))
        {
            i++;
        }
        n = i - seg;
        if (n == 0 || (n == 1 && joined[seg] == '.'))
        {
            continue;
        }
        if (n == 2 && joined[seg] == '.' && joined[seg + 1] == '.')
        {
            if (depth > 0)
            {
                len = starts[--depth];
            }
            continue;
        }
        if (depth == MAX_PATH)
        {
            return NULL;
        }
        starts[depth++] = len;
        if (len > root)
        {
            out[len++] = '/';
        }
        memcpy(out + len, joined + seg, n);
        len += n;
    }
    if (len >= MAX_PATH)
    {
        return NULL;
    }
    out[len] = '\0';
    strcpy(dest, out);
    return dest;
}
