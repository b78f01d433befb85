/*
 * Stand-in for the Windows API functions that the project imports from kernel32.dll and
 * user32.dll, so that Mono on Linux can bind them (through a dllmap in the exe's .config).
 *
 * kernel32, library loading (007 HanuriItNative.cs): SetDllDirectory and LoadLibrary take UTF-16
 * names (CharSet.Unicode); LoadLibrary, GetProcAddress and FreeLibrary go to dlopen, dlsym and
 * dlclose.
 * kernel32, ini files (006 Config.cs, Config_Favorite.cs): GetPrivateProfileString and
 * WritePrivateProfileString (CharSet.Ansi, which Mono marshals as UTF-8) read and write real ini
 * files. Backslashes in the file path become slashes.
 * user32 (006): FindWindow finds no window and SetForegroundWindow does nothing; there are no
 * Windows windows here.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char dll_directory[4096];

/* UTF-16 (as Mono passes a CharSet.Unicode string) to UTF-8. */
static void utf16_to_utf8(const uint16_t *in, char *out, size_t size)
{
    size_t n = 0;
    while (in && *in && n + 4 < size) {
        uint32_t c = *in++;
        if (c >= 0xD800 && c < 0xDC00 && *in >= 0xDC00 && *in < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*in++ - 0xDC00);
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | (c >> 6));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | (c >> 12));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | (c >> 18));
            out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = '\0';
}

static void to_unix_path(const char *in, char *out, size_t size)
{
    size_t n = 0;
    for (; *in && n + 1 < size; in++)
        out[n++] = *in == '\\' ? '/' : *in;
    out[n] = '\0';
}

int SetDllDirectory(const uint16_t *path_name)
{
    utf16_to_utf8(path_name, dll_directory, sizeof dll_directory);
    return 1;
}

/*
 * The path as given, then with slashes, then its file name in the SetDllDirectory folder and in
 * the current folder: a Windows drive path such as C:\Hanuriit is relative here, and the caller
 * may have changed into that folder before loading.
 */
void *LoadLibrary(const uint16_t *file_name)
{
    char name[4096], candidate[8192];
    const char *base;
    void *module;

    utf16_to_utf8(file_name, name, sizeof name);
    base = name + strlen(name);
    while (base > name && base[-1] != '/' && base[-1] != '\\')
        base--;

    if ((module = dlopen(name, RTLD_NOW)) != NULL)
        return module;
    to_unix_path(name, candidate, sizeof candidate);
    if ((module = dlopen(candidate, RTLD_NOW)) != NULL)
        return module;
    if (dll_directory[0]) {
        snprintf(candidate, sizeof candidate, "%s/%s", dll_directory, base);
        if ((module = dlopen(candidate, RTLD_NOW)) != NULL)
            return module;
    }
    snprintf(candidate, sizeof candidate, "./%s", base);
    if ((module = dlopen(candidate, RTLD_NOW)) != NULL)
        return module;

    errno = ENOENT;
    return NULL;
}

void *GetProcAddress(void *module, const char *procedure_name)
{
    void *address = dlsym(module, procedure_name);
    if (address == NULL)
        errno = ENOENT;
    return address;
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

/* ---- ini files ---- */

struct ini {
    char **lines;
    int count;
};

static void ini_read(const char *file_name, struct ini *ini)
{
    char path[4096], buffer[8192];
    FILE *file;

    ini->lines = NULL;
    ini->count = 0;
    to_unix_path(file_name, path, sizeof path);
    if ((file = fopen(path, "r")) == NULL)
        return;
    while (fgets(buffer, sizeof buffer, file)) {
        buffer[strcspn(buffer, "\r\n")] = '\0';
        ini->lines = realloc(ini->lines, (ini->count + 1) * sizeof *ini->lines);
        ini->lines[ini->count++] = strdup(buffer);
    }
    fclose(file);
}

static void ini_free(struct ini *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
    free(ini->lines);
}

static const char *skip_blanks(const char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    return s;
}

/* Length of s without trailing blanks. */
static size_t trimmed_length(const char *s, size_t length)
{
    while (length > 0 && isspace((unsigned char)s[length - 1]))
        length--;
    return length;
}

/* The line is "[section]" with that name, case ignored. */
static int is_section(const char *line, const char *section)
{
    const char *s = skip_blanks(line), *end;
    size_t length;

    if (*s != '[' || (end = strchr(s, ']')) == NULL)
        return 0;
    s = skip_blanks(s + 1);
    length = trimmed_length(s, end - s);
    return section == NULL ? 1 : strlen(section) == length && strncasecmp(s, section, length) == 0;
}

/* The line is "key = value" with that key, case ignored; returns the start of the value. */
static const char *key_value(const char *line, const char *key)
{
    const char *s = skip_blanks(line), *equals = strchr(s, '=');
    size_t length;

    if (equals == NULL || *s == ';' || *s == '[')
        return NULL;
    length = trimmed_length(s, equals - s);
    if (strlen(key) != length || strncasecmp(s, key, length) != 0)
        return NULL;
    return skip_blanks(equals + 1);
}

/* Index of the section's header line and of the line after its last line; -1 when absent. */
static int find_section(const struct ini *ini, const char *section, int *end)
{
    for (int i = 0; i < ini->count; i++) {
        if (!is_section(ini->lines[i], section))
            continue;
        *end = i + 1;
        while (*end < ini->count && !is_section(ini->lines[*end], NULL))
            (*end)++;
        return i;
    }
    return -1;
}

int GetPrivateProfileString(const char *app_name, const char *key_name, const char *default_value,
                            char *returned_string, int size, const char *file_name)
{
    struct ini ini;
    const char *value = NULL;
    size_t length;
    int start, end;

    if (returned_string == NULL || size <= 0)
        return 0;
    ini_read(file_name, &ini);
    start = find_section(&ini, app_name, &end);
    for (int i = start + 1; start >= 0 && i < end && value == NULL; i++)
        value = key_value(ini.lines[i], key_name);

    if (value != NULL) {
        length = trimmed_length(value, strlen(value));
        /* A value quoted with the same mark at both ends is returned without the quotes. */
        if (length >= 2 && (value[0] == '"' || value[0] == '\'') && value[length - 1] == value[0]) {
            value++;
            length -= 2;
        }
    } else {
        value = default_value ? default_value : "";
        length = trimmed_length(value, strlen(value));
    }
    if (length > (size_t)size - 1)
        length = size - 1;
    memcpy(returned_string, value, length);
    returned_string[length] = '\0';
    ini_free(&ini);
    return (int)length;
}

int WritePrivateProfileString(const char *app_name, const char *key_name, const char *value,
                              const char *file_name)
{
    struct ini ini;
    char path[4096], *line;
    int start, end, at = -1, key_length;
    FILE *file;

    ini_read(file_name, &ini);
    start = find_section(&ini, app_name, &end);
    if (start < 0) {
        size_t size = strlen(app_name) + 3;
        start = ini.count;
        ini.lines = realloc(ini.lines, (ini.count + 1) * sizeof *ini.lines);
        ini.lines[ini.count] = malloc(size);
        snprintf(ini.lines[ini.count++], size, "[%s]", app_name);
        end = ini.count;
    }
    for (int i = start + 1; i < end && at < 0; i++)
        if (key_value(ini.lines[i], key_name))
            at = i;

    /* A key already in the file keeps its spelling there. */
    key_length = at >= 0 ? (int)strcspn(ini.lines[at], "=") : (int)strlen(key_name);
    line = malloc(key_length + strlen(value) + 2);
    sprintf(line, "%.*s=%s", key_length, at >= 0 ? ini.lines[at] : key_name, value);
    if (at >= 0) {
        free(ini.lines[at]);
        ini.lines[at] = line;
    } else {
        /* A new key goes after the section's last non-blank line. */
        while (end > start + 1 && *skip_blanks(ini.lines[end - 1]) == '\0')
            end--;
        ini.lines = realloc(ini.lines, (ini.count + 1) * sizeof *ini.lines);
        memmove(ini.lines + end + 1, ini.lines + end, (ini.count - end) * sizeof *ini.lines);
        ini.lines[end] = line;
        ini.count++;
    }

    to_unix_path(file_name, path, sizeof path);
    if ((file = fopen(path, "w")) == NULL) {
        ini_free(&ini);
        return 0;
    }
    for (int i = 0; i < ini.count; i++)
        fprintf(file, "%s\r\n", ini.lines[i]);
    fclose(file);
    ini_free(&ini);
    return 1;
}

/* ---- user32 ---- */

void *FindWindow(const char *class_name, const char *window_name)
{
    return NULL;
}

int SetForegroundWindow(void *window)
{
    return 0;
}
