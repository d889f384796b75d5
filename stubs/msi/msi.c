/* Stands in for msi.dll (Windows Installer) for ConfigureOffice: the five functions it calls.
   Built as libmsi.so beside ConfigureOffice.exe; Mono loads it for DllImport("msi.dll").
   Installed products and their feature states are kept in a text file: the path in the
   environment variable MSI_STATE_FILE, else msi_state.txt beside this library. No file means
   no products. Lines are tab-separated:
     product<TAB>{ProductCode}<TAB>Product name
     feature<TAB>{ProductCode}<TAB>FeatureName<TAB>state   (state as in INSTALLSTATE, e.g. 3 = local)
   ANSI strings arrive as UTF-8; MsiGetProductInfo is declared Unicode and gets UTF-16. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>
#include <libgen.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_FEATURE 1606
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INSTALL_FAILURE 1603
#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_LOCAL 3

#define MAX_LINES 256
#define LINE_LEN 1024

static char lines[MAX_LINES][LINE_LEN];
static int line_count;
static char log_path[4096];

static const char *state_path(void)
{
    static char path[4096];
    const char *env = getenv("MSI_STATE_FILE");
    Dl_info info;
    if (env && *env)
        return env;
    if (dladdr((void *)state_path, &info) && info.dli_fname) {
        char dir[4096];
        snprintf(dir, sizeof dir, "%s", info.dli_fname);
        snprintf(path, sizeof path, "%s/msi_state.txt", dirname(dir));
        return path;
    }
    return "msi_state.txt";
}

static void load(void)
{
    FILE *f = fopen(state_path(), "r");
    line_count = 0;
    if (!f)
        return;
    while (line_count < MAX_LINES && fgets(lines[line_count], LINE_LEN, f)) {
        lines[line_count][strcspn(lines[line_count], "\r\n")] = 0;
        line_count++;
    }
    fclose(f);
}

static int save(void)
{
    FILE *f = fopen(state_path(), "w");
    int i;
    if (!f)
        return 0;
    for (i = 0; i < line_count; i++)
        fprintf(f, "%s\n", lines[i]);
    return fclose(f) == 0;
}

/* Splits a copy of line i at tabs; returns the field count. */
static int fields(int i, char *copy, char **out, int max)
{
    int n = 0;
    char *p = copy;
    strcpy(copy, lines[i]);
    while (n < max) {
        out[n++] = p;
        p = strchr(p, '\t');
        if (!p)
            break;
        *p++ = 0;
    }
    return n;
}

/* Index of the product line for code, or -1; name receives the product name. */
static int find_product(const char *code, char *name, size_t size)
{
    char copy[LINE_LEN], *f[3];
    int i;
    for (i = 0; i < line_count; i++)
        if (fields(i, copy, f, 3) == 3 && !strcmp(f[0], "product") && !strcasecmp(f[1], code)) {
            if (name)
                snprintf(name, size, "%s", f[2]);
            return i;
        }
    return -1;
}

static int find_feature(const char *code, const char *feature, int *state)
{
    char copy[LINE_LEN], *f[4];
    int i;
    for (i = 0; i < line_count; i++)
        if (fields(i, copy, f, 4) == 4 && !strcmp(f[0], "feature") && !strcasecmp(f[1], code)
            && !strcmp(f[2], feature)) {
            *state = atoi(f[3]);
            return i;
        }
    return -1;
}

static void to_utf8(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && *s && n + 4 < size; s++) {
        if (*s < 0x80)
            out[n++] = (char)*s;
        else if (*s < 0x800) {
            out[n++] = (char)(0xC0 | (*s >> 6));
            out[n++] = (char)(0x80 | (*s & 0x3F));
        } else {
            out[n++] = (char)(0xE0 | (*s >> 12));
            out[n++] = (char)(0x80 | ((*s >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (*s & 0x3F));
        }
    }
    out[n] = 0;
}

/* Decodes UTF-8 (BMP) into out, writing at most max units plus a null when out is given;
   returns the length in UTF-16 units. */
static int to_utf16(const char *s, uint16_t *out, int max)
{
    const unsigned char *p = (const unsigned char *)s;
    int n = 0;
    while (*p) {
        uint16_t c;
        if (*p < 0x80)
            c = *p++;
        else if ((*p & 0xE0) == 0xC0 && p[1]) {
            c = (uint16_t)(((p[0] & 0x1F) << 6) | (p[1] & 0x3F));
            p += 2;
        } else if ((*p & 0xF0) == 0xE0 && p[1] && p[2]) {
            c = (uint16_t)(((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F));
            p += 3;
        } else {
            c = '?';
            p++;
        }
        if (out && n < max)
            out[n] = c;
        n++;
    }
    if (out)
        out[n < max ? n : max] = 0;
    return n;
}

int MsiEnableLog(int logMode, const char *logFile, int logAttributes)
{
    (void)logMode;
    (void)logAttributes;
    snprintf(log_path, sizeof log_path, "%s", logFile ? logFile : "");
    return ERROR_SUCCESS;
}

int MsiEnumProducts(int index, char *productBuf)
{
    char copy[LINE_LEN], *f[3];
    int i, n = 0;
    if (index < 0 || !productBuf)
        return ERROR_INVALID_PARAMETER;
    load();
    for (i = 0; i < line_count; i++)
        if (fields(i, copy, f, 3) == 3 && !strcmp(f[0], "product") && n++ == index) {
            snprintf(productBuf, 39, "%s", f[1]);
            return ERROR_SUCCESS;
        }
    return ERROR_NO_MORE_ITEMS;
}

int MsiGetProductInfo(const uint16_t *product, const uint16_t *property, uint16_t *valueBuf, int *len)
{
    char code[256], prop[256], name[LINE_LEN];
    int n;
    if (!product || !property)
        return ERROR_INVALID_PARAMETER;
    to_utf8(product, code, sizeof code);
    to_utf8(property, prop, sizeof prop);
    load();
    if (find_product(code, name, sizeof name) < 0)
        return ERROR_UNKNOWN_PRODUCT;
    if (strcmp(prop, "ProductName"))
        return ERROR_UNKNOWN_PROPERTY;
    if (!valueBuf || !len || *len <= 0) {
        if (len)
            *len = to_utf16(name, NULL, 0);
        return ERROR_MORE_DATA;
    }
    n = to_utf16(name, valueBuf, *len - 1);
    if (n >= *len) {
        *len = n;
        return ERROR_MORE_DATA;
    }
    *len = n;
    return ERROR_SUCCESS;
}

int MsiQueryFeatureState(const char *product, const char *feature)
{
    int state;
    if (!product || !feature)
        return INSTALLSTATE_UNKNOWN;
    load();
    if (find_product(product, NULL, 0) < 0 || find_feature(product, feature, &state) < 0)
        return INSTALLSTATE_UNKNOWN;
    return state;
}

/* Sets the feature's stored state: 1 advertised, 2 absent, 3 local, 4 source; 5 (default) is
   stored as local. When MsiEnableLog named a file, one line per call is appended to it. */
int MsiConfigureFeature(const char *product, const char *feature, int installState)
{
    int i, state, rc = ERROR_SUCCESS;
    load();
    if (!product || !feature || installState < 1 || installState > 5)
        rc = ERROR_INVALID_PARAMETER;
    else if (find_product(product, NULL, 0) < 0)
        rc = ERROR_UNKNOWN_PRODUCT;
    else if ((i = find_feature(product, feature, &state)) < 0)
        rc = ERROR_UNKNOWN_FEATURE;
    else {
        snprintf(lines[i], LINE_LEN, "feature\t%s\t%s\t%d", product, feature,
                 installState == 5 ? INSTALLSTATE_LOCAL : installState);
        if (!save())
            rc = ERROR_INSTALL_FAILURE;
    }
    if (log_path[0]) {
        FILE *f = fopen(log_path, "a");
        if (f) {
            fprintf(f, "MsiConfigureFeature %s %s %d: %d\n", product ? product : "", feature ? feature : "",
                    installState, rc);
            fclose(f);
        }
    }
    return rc;
}
