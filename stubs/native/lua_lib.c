/*
 * Stand-in for lua_lib.dll, the script compiler that luaLibCS (luaLibCS.External) imports.
 * The unit's Lua tool chain is not rebuilt: lua_lib_compile reads the XML definition (the IO
 * module or notification settings), reports a malformed one in the error buffer as
 * "line N: message" with LN_RET_ERR, and otherwise writes the output file as Lua source that
 * returns the definition as nested tables: { { "element", { ["attribute"] = "value", ... },
 * child, ..., "text" } }.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { LN_RET_OK, LN_RET_ERR, LN_RET_NO_MEM, LN_RET_INVAL };

typedef struct {
    const char *p;
    int line;
    FILE *out;
    char *err;
    int err_size;
} parser_t;

static int fail(parser_t *ps, const char *msg)
{
    if (ps->err && ps->err_size > 0)
        snprintf(ps->err, ps->err_size, "line %d: %s", ps->line, msg);
    return 0;
}

static void skip_space(parser_t *ps)
{
    while (isspace((unsigned char)*ps->p)) {
        if (*ps->p == '\n')
            ps->line++;
        ps->p++;
    }
}

/* Skips up to and past the terminator; 0 when the input ends first. */
static int skip_past(parser_t *ps, const char *end)
{
    const char *q = strstr(ps->p, end);
    if (!q)
        return 0;
    for (; ps->p < q; ps->p++)
        if (*ps->p == '\n')
            ps->line++;
    ps->p += strlen(end);
    return 1;
}

static int is_name_char(char c)
{
    return isalnum((unsigned char)c) || c == '_' || c == ':' || c == '-' || c == '.';
}

static void put_string(FILE *out, const char *s, size_t n)
{
    fputc('"', out);
    for (size_t i = 0; i < n; i++) {
        if (s[i] == '"' || s[i] == '\\')
            fputc('\\', out);
        if (s[i] == '\n')
            fputs("\\n", out);
        else if (s[i] != '\r')
            fputc(s[i], out);
    }
    fputc('"', out);
}

/* Comments, processing instructions and a doctype between elements. */
static int skip_misc(parser_t *ps)
{
    for (;;) {
        skip_space(ps);
        if (!strncmp(ps->p, "<?", 2)) {
            if (!skip_past(ps, "?>"))
                return fail(ps, "unterminated processing instruction");
        } else if (!strncmp(ps->p, "<!--", 4)) {
            if (!skip_past(ps, "-->"))
                return fail(ps, "unterminated comment");
        } else if (!strncmp(ps->p, "<!", 2)) {
            if (!skip_past(ps, ">"))
                return fail(ps, "unterminated declaration");
        } else {
            return 1;
        }
    }
}

static int element(parser_t *ps, int depth)
{
    char name[256];
    size_t n = 0;

    if (*ps->p != '<')
        return fail(ps, "element expected");
    ps->p++;
    while (is_name_char(*ps->p) && n < sizeof(name) - 1)
        name[n++] = *ps->p++;
    name[n] = 0;
    if (!n)
        return fail(ps, "element name expected");

    fprintf(ps->out, "%*s{ ", depth * 2, "");
    put_string(ps->out, name, n);
    fputs(", {", ps->out);
    for (;;) {
        const char *key;
        char quote;
        skip_space(ps);
        if (*ps->p == '/' || *ps->p == '>')
            break;
        key = ps->p;
        while (is_name_char(*ps->p))
            ps->p++;
        if (ps->p == key)
            return fail(ps, "attribute name expected");
        fputs(" [", ps->out);
        put_string(ps->out, key, ps->p - key);
        fputs("] = ", ps->out);
        skip_space(ps);
        if (*ps->p++ != '=')
            return fail(ps, "'=' expected after attribute name");
        skip_space(ps);
        quote = *ps->p++;
        if (quote != '"' && quote != '\'')
            return fail(ps, "quoted attribute value expected");
        key = ps->p;
        while (*ps->p && *ps->p != quote && *ps->p != '<')
            ps->p++;
        if (*ps->p != quote)
            return fail(ps, "unterminated attribute value");
        put_string(ps->out, key, ps->p - key);
        fputc(',', ps->out);
        ps->p++;
    }
    fputs(" }", ps->out);

    if (*ps->p == '/') {
        if (*++ps->p != '>')
            return fail(ps, "'>' expected");
        ps->p++;
        fputs(" },\n", ps->out);
        return 1;
    }
    ps->p++;
    fputs(",\n", ps->out);

    for (;;) {
        const char *text = ps->p;
        while (*ps->p && *ps->p != '<') {
            if (*ps->p == '\n')
                ps->line++;
            ps->p++;
        }
        {
            const char *a = text, *b = ps->p;
            while (a < b && isspace((unsigned char)*a))
                a++;
            while (b > a && isspace((unsigned char)b[-1]))
                b--;
            if (b > a) {
                fprintf(ps->out, "%*s", depth * 2 + 2, "");
                put_string(ps->out, a, b - a);
                fputs(",\n", ps->out);
            }
        }
        if (!*ps->p)
            return fail(ps, "unexpected end of file, element not closed");
        if (!strncmp(ps->p, "</", 2)) {
            ps->p += 2;
            if (strncmp(ps->p, name, n) || is_name_char(ps->p[n]))
                return fail(ps, "end tag does not match the open element");
            ps->p += n;
            skip_space(ps);
            if (*ps->p++ != '>')
                return fail(ps, "'>' expected");
            fprintf(ps->out, "%*s},\n", depth * 2, "");
            return 1;
        }
        if (!strncmp(ps->p, "<!--", 4)) {
            if (!skip_past(ps, "-->"))
                return fail(ps, "unterminated comment");
        } else if (!strncmp(ps->p, "<?", 2)) {
            if (!skip_past(ps, "?>"))
                return fail(ps, "unterminated processing instruction");
        } else if (!element(ps, depth + 1)) {
            return 0;
        }
    }
}

int lua_lib_compile(const char *xml_def_filename, const char *output_filename, char *errbuf, int errbuf_size)
{
    FILE *in, *out;
    long size;
    char *text;
    parser_t ps;
    int ok;

    if (!xml_def_filename || !output_filename)
        return LN_RET_INVAL;
    in = fopen(xml_def_filename, "rb");
    if (!in) {
        snprintf(errbuf, errbuf_size, "cannot open %s", xml_def_filename);
        return LN_RET_ERR;
    }
    fseek(in, 0, SEEK_END);
    size = ftell(in);
    rewind(in);
    text = malloc(size + 1);
    if (!text) {
        fclose(in);
        return LN_RET_NO_MEM;
    }
    size = (long)fread(text, 1, size, in);
    text[size] = 0;
    fclose(in);

    out = fopen(output_filename, "w");
    if (!out) {
        free(text);
        snprintf(errbuf, errbuf_size, "cannot write %s", output_filename);
        return LN_RET_ERR;
    }
    ps.p = text;
    /* UTF-8 byte order mark */
    if (!strncmp(ps.p, "\xEF\xBB\xBF", 3))
        ps.p += 3;
    ps.line = 1;
    ps.out = out;
    ps.err = errbuf;
    ps.err_size = errbuf_size;
    fprintf(out, "-- compiled from %s\nreturn {\n", xml_def_filename);
    ok = skip_misc(&ps) && element(&ps, 0) && skip_misc(&ps);
    if (ok && *ps.p)
        ok = fail(&ps, "content after the root element");
    fputs("}\n", out);
    fclose(out);
    free(text);
    return ok ? LN_RET_OK : LN_RET_ERR;
}
