/* Stand-in for solmeren_kb_connector.dll, the native connector of the SOLMEREN estimate system (its knowledge base,
   structure editor and dialogs): the three functions that the plug-in imports, built with gcc into
   libsolmeren_kb_connector.so beside CylaTra.dll. Strings arrive as UTF-16; answers go back as malloc'd UTF-8. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *put_utf8(char *p, uint32_t c)
{
    if (c < 0x80) {
        *p++ = (char)c;
    } else if (c < 0x800) {
        *p++ = (char)(0xC0 | c >> 6);
        *p++ = (char)(0x80 | (c & 0x3F));
    } else if (c < 0x10000) {
        *p++ = (char)(0xE0 | c >> 12);
        *p++ = (char)(0x80 | (c >> 6 & 0x3F));
        *p++ = (char)(0x80 | (c & 0x3F));
    } else {
        *p++ = (char)(0xF0 | c >> 18);
        *p++ = (char)(0x80 | (c >> 12 & 0x3F));
        *p++ = (char)(0x80 | (c >> 6 & 0x3F));
        *p++ = (char)(0x80 | (c & 0x3F));
    }
    return p;
}

static char *utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        p = put_utf8(p, c);
    }
    *p = 0;
    return out;
}

/* Value of the string field "Type" of the element's JSON, unescaped. */
static char *json_type(const char *json)
{
    const char *p = strstr(json, "\"Type\"");
    if (!p)
        return NULL;
    p += strlen("\"Type\"");
    while (*p == ' ' || *p == ':')
        p++;
    if (*p++ != '"')
        return NULL;
    char *out = malloc(strlen(p) * 2 + 1), *q = out;
    while (*p && *p != '"') {
        if (*p != '\\') {
            *q++ = *p++;
        } else if (p[1] == 'u') {
            q = put_utf8(q, (uint32_t)strtoul((char[]){p[2], p[3], p[4], p[5], 0}, NULL, 16));
            p += 6;
        } else {
            *q++ = p[1];
            p += 2;
        }
    }
    *q = 0;
    return out;
}

/* The user picks the estimate property of the element in the knowledge base: here the line "type name=property"
   of solmeren_kb.txt in the plug-in folder whose type name is the element's. 0 when found, -1 as when the form is
   closed. */
int SOLMEREN_GET_PARAM_WITH_INTERFACE_FORM(const uint16_t *path, const uint16_t *input, char **output)
{
    char *folder = utf8(path), *json = utf8(input), *type = json_type(json), line[4096];
    char *file = malloc(strlen(folder) + sizeof "solmeren_kb.txt");
    int result = -1;
    *output = NULL;
    for (char *c = folder; *c; c++)
        if (*c == '\\')
            *c = '/';
    sprintf(file, "%ssolmeren_kb.txt", folder);
    FILE *kb = type ? fopen(file, "r") : NULL;
    while (kb && result != 0 && fgets(line, sizeof line, kb)) {
        char *value = strchr(line, '=');
        line[strcspn(line, "\r\n")] = 0;
        if (value) {
            *value++ = 0;
            if (strcmp(line, type) == 0) {
                *output = strdup(value);
                result = 0;
            }
        }
    }
    if (kb)
        fclose(kb);
    free(folder);
    free(json);
    free(type);
    free(file);
    return result;
}

/* The structure editor: keeps the items of the stored structure and, when handles ("h1;h2;") are given, adds one
   item linking them. */
int SOLMEREN_GET_ESTIMATE_STRUCTURE(const uint16_t *ids, const uint16_t *xml, char **output)
{
    char *handles = utf8(ids), *old = utf8(xml);
    const char *open = "<EstimateInformation>", *begin = strstr(old, open), *end = strstr(old, "</EstimateInformation>");
    int kept = begin && end > begin ? (int)(end - begin - strlen(open)) : 0;
    char *p = *output = malloc(kept + strlen(handles) * 20 + 128);
    p += sprintf(p, "<EstimateStructure>%s%.*s", open, kept, kept ? begin + strlen(open) : "");
    if (*handles) {
        p += sprintf(p, "<Item><Links>");
        for (char *h = strtok(handles, ";"); h; h = strtok(NULL, ";"))
            p += sprintf(p, "<Link Value=\"%s\"/>", h);
        p += sprintf(p, "</Links></Item>");
    }
    strcpy(p, "</EstimateInformation></EstimateStructure>");
    free(handles);
    free(old);
    return 1;
}

/* The save dialog: the file solmeren.<ext> in the temporary folder. */
int SOLMEREN_SHOW_SAVE_DIALOG(const uint16_t *ext, char **path)
{
    const char *dir = getenv("TMPDIR");
    char *extension = utf8(ext);
    if (!dir || !*dir)
        dir = "/tmp";
    *path = malloc(strlen(dir) + strlen(extension) + sizeof "/solmeren.");
    sprintf(*path, "%s/solmeren.%s", dir, extension);
    printf("%s\n", *path);
    fflush(stdout);
    free(extension);
    return 1;
}
