/*
 * Stand-in for kernel32's GetPrivateProfileString (stubs/kernel32), which Linux lacks: built into
 * libkernel32.so for INI.IniFileName under mono. It reads real INI files with the Windows
 * behaviour that IniFileName relies on: a null section lists the section names and a null key
 * lists a section's keys (each NUL-terminated, with a final NUL); a missing key gives the default;
 * a truncated list returns size - 2, a truncated value size - 1. Names match without case.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

/* IniFileName passes 0 as an int where it means a null pointer. */
static const char *null_if_zero(const char *p)
{
    return ((uintptr_t)p & 0xffffffffu) == 0 ? NULL : p;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* Appends name to a NUL-separated list; returns 0 once the buffer is full. */
static int append(char *out, int size, int *used, const char *name)
{
    int len = (int)strlen(name);
    if (*used + len + 1 > size - 1) {
        int room = size - 1 - *used;
        if (room > 0) {
            memcpy(out + *used, name, room - 1);
            out[*used + room - 1] = '\0';
            *used += room;
        }
        return 0;
    }
    memcpy(out + *used, name, len + 1);
    *used += len + 1;
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *out, int size, const char *file)
{
    char line[4096], current[1024] = "";
    int in_section = 0, used = 0, listing, truncated = 0;
    FILE *f;

    section = null_if_zero(section);
    key = null_if_zero(key);
    if (def == NULL) def = "";
    if (out == NULL || size <= 0) return 0;
    listing = section == NULL || key == NULL;
    out[0] = '\0';
    if (listing && size >= 2) out[1] = '\0';

    f = fopen(file, "r");
    while (f != NULL && fgets(line, sizeof line, f) != NULL && !truncated) {
        char *s = trim(line), *eq;
        if (*s == '\0' || *s == ';' || *s == '#') continue;
        if (*s == '[') {
            char *close = strchr(s, ']');
            if (close == NULL) continue;
            *close = '\0';
            snprintf(current, sizeof current, "%s", trim(s + 1));
            in_section = section != NULL && strcasecmp(current, section) == 0;
            if (section == NULL && !append(out, size, &used, current)) truncated = 1;
            continue;
        }
        if (!in_section || (eq = strchr(s, '=')) == NULL) continue;
        *eq = '\0';
        if (key == NULL) {
            if (!append(out, size, &used, trim(s))) truncated = 1;
        } else if (strcasecmp(trim(s), key) == 0) {
            char *value = trim(eq + 1);
            size_t len = strlen(value);
            if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
                value[len - 1] = '\0';
                value++;
            }
            def = value;
            break;
        }
    }
    if (f != NULL) fclose(f);

    if (listing) {
        if (truncated) {
            out[size - 1] = '\0';
            if (size >= 2) out[size - 2] = '\0';
            return size - 2;
        }
        out[used] = '\0';
        return used;
    }
    if ((int)strlen(def) > size - 1) {
        memcpy(out, def, size - 1);
        out[size - 1] = '\0';
        return size - 1;
    }
    strcpy(out, def);
    return (int)strlen(def);
}
