/*
 * Stand-in for the native flash-programming engine "RFP".
 *
 * The real engine and the programming tools and devices it drives can't be had here. This small
 * C library, built into libRFP.so, lets the library's own code run unchanged through its P/Invoke
 * layer (src/CaltaTor/FlashProgrammer/Native/RFPWrapper.cs). It was written from the library's
 * callers: program-file buffers, S-record and Intel HEX files, its own plain encrypted container
 * and key files, and a simulated tool and device. It is not the real engine.
 *
 * Every status is an ApiErrorCode value; the last status is kept per thread, state per handle.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint32_t u32;
typedef uint8_t u8;

/* ApiErrorCode values used here. */
enum {
    E_SUCCESS = 0,
    E_OUT_OF_MEMORY = 0xEF000001u,
    E_INVALID_ARG = 0xE2000001u,
    E_INVALID_HANDLE = 0xE2000002u,
    E_INVALID_SIZE = 0xE2000004u,
    E_INVALID_ADDRESS = 0xE2000005u,
    E_FILE_NOT_FOUND = 0xE3000002u,
    E_CANNOT_OPEN = 0xE3000004u,
    E_FILE_ALREADY_EXISTS = 0xE3000005u,
    E_CANNOT_SAVE = 0xE3000006u,
    E_UNSUPPORTED_FILE = 0xE3000007u,
    E_BAD_FILE = 0xE3000008u,
    E_INVALID_PASSWORD = 0xE3000009u,
    E_NO_DATA = 0xE3000108u,
    E_BAD_BAUDRATE = 0xE2000103u,
    E_BAD_VOLTAGE = 0xE2000104u,
    E_UNSUPPORTED_FUNCTION = 0xE2000105u,
    E_ILLEGAL_CALL = 0xE2000106u,
    E_UNSUPPORTED_DEVICE = 0xE3000106u,
    E_COMM_NOT_FOUND = 0xE3000201u,
    E_COMM_ALREADY_USED = 0xE3000202u,
    E_DEV_OSC_CLOCK = 0xE1000005u,
    E_DEV_AUTHENTICATION = 0xE1000007u,
    E_UNSUPPORTED_AREA = 0xE2000006u,
    E_OPTION_NOT_FOUND = 0xE3000102u,
    E_AREA_OVER = 0xE3000109u,
    E_DEV_VERIFY = 0xE1000010u,
    E_DEV_WRITE = 0xE1000011u,
};

/* FileType values. */
enum { FT_SRECORD = 1, FT_INTELHEX = 2, FT_RPE = 40, FT_RPE_IMAGE = 41, FT_RPE_SECURE = 42, FT_KEY = 50 };

#define FLAG_OVERWRITE 0x00000200u
#define FLAG_ENCRYPT 0x00100000u
#define CONTAINER_MAGIC "RFPSTUB-CONTAINER"
#define SECURE_PASSWORD_MAX 32

static __thread u32 g_last_error;

static u32 status(u32 code)
{
    g_last_error = code;
    return code;
}

/* ---------------------------------------------------------------- errors and version */

static const struct { u32 code; const char *text; } g_messages[] = {
    { E_SUCCESS, "Success." },
    { E_OUT_OF_MEMORY, "Out of memory." },
    { E_INVALID_ARG, "Invalid argument." },
    { E_INVALID_HANDLE, "Invalid handle." },
    { E_INVALID_SIZE, "Invalid size." },
    { E_INVALID_ADDRESS, "Invalid address." },
    { E_FILE_NOT_FOUND, "File not found." },
    { E_CANNOT_OPEN, "Cannot open the file." },
    { E_FILE_ALREADY_EXISTS, "The file already exists." },
    { E_CANNOT_SAVE, "Cannot save the file." },
    { E_UNSUPPORTED_FILE, "Unsupported file." },
    { E_BAD_FILE, "The file is broken." },
    { E_INVALID_PASSWORD, "Invalid password." },
    { E_NO_DATA, "No data." },
    { E_BAD_BAUDRATE, "The baud rate is not supported." },
    { E_BAD_VOLTAGE, "The voltage is out of range." },
    { E_UNSUPPORTED_FUNCTION, "The device does not support this function." },
    { E_ILLEGAL_CALL, "Not connected to the device." },
    { E_UNSUPPORTED_DEVICE, "Unsupported device." },
    { E_COMM_NOT_FOUND, "The tool is not found." },
    { E_COMM_ALREADY_USED, "The tool is already in use." },
    { E_DEV_OSC_CLOCK, "The clock is out of range." },
    { E_DEV_AUTHENTICATION, "ID authentication failed." },
    { E_UNSUPPORTED_AREA, "The area is not supported." },
    { E_OPTION_NOT_FOUND, "The option is not found." },
    { E_AREA_OVER, "The data is outside the device's memory." },
    { E_DEV_VERIFY, "Verify failed." },
    { E_DEV_WRITE, "Write failed: the memory is not erased." },
};

u32 RFP_GetVersion(void) { return 0x10300001u; }

u32 RFP_GetBuildType(void) { return 0; }

u32 RFP_GetLastError(void) { return g_last_error; }

u32 RFP_GetLastErrorString(u32 lang, char *buffer, u32 capacity)
{
    (void)lang; /* Japanese falls back to English. */
    const char *text = "Error.";
    for (size_t i = 0; i < sizeof g_messages / sizeof g_messages[0]; i++)
        if (g_messages[i].code == g_last_error) text = g_messages[i].text;
    if (buffer && capacity) snprintf(buffer, capacity, "%s", text);
    return E_SUCCESS;
}

/* ---------------------------------------------------------------- sparse memory */

#define PAGE_BITS 12
#define PAGE_SIZE (1u << PAGE_BITS)

typedef struct {
    u32 base;
    u8 data[PAGE_SIZE];
    u8 present[PAGE_SIZE / 8];
} Page;

typedef struct {
    Page **pages; /* sorted by base */
    size_t count;
} Memory;

static Page *page_find(const Memory *m, u32 base)
{
    size_t lo = 0, hi = m->count;
    while (lo < hi) {
        size_t mid = (lo + hi) / 2;
        if (m->pages[mid]->base == base) return m->pages[mid];
        if (m->pages[mid]->base < base) lo = mid + 1; else hi = mid;
    }
    return NULL;
}

static Page *page_get(Memory *m, u32 base)
{
    Page *p = page_find(m, base);
    if (p) return p;
    p = calloc(1, sizeof *p);
    Page **grown = realloc(m->pages, (m->count + 1) * sizeof *grown);
    if (!p || !grown) { free(p); if (grown) m->pages = grown; return NULL; }
    m->pages = grown;
    p->base = base;
    memset(p->data, 0xFF, PAGE_SIZE);
    size_t at = 0;
    while (at < m->count && m->pages[at]->base < base) at++;
    memmove(m->pages + at + 1, m->pages + at, (m->count - at) * sizeof *m->pages);
    m->pages[at] = p;
    m->count++;
    return p;
}

static int mem_set(Memory *m, u32 address, u8 value)
{
    Page *p = page_get(m, address & ~(PAGE_SIZE - 1));
    if (!p) return 0;
    u32 i = address & (PAGE_SIZE - 1);
    p->data[i] = value;
    p->present[i / 8] |= (u8)(1u << (i % 8));
    return 1;
}

/* Returns 1 and the byte when the address holds data. */
static int mem_get(const Memory *m, u32 address, u8 *value)
{
    const Page *p = page_find(m, address & ~(PAGE_SIZE - 1));
    u32 i = address & (PAGE_SIZE - 1);
    if (!p || !(p->present[i / 8] & (1u << (i % 8)))) { *value = 0xFF; return 0; }
    *value = p->data[i];
    return 1;
}

static void mem_clear(Memory *m)
{
    for (size_t i = 0; i < m->count; i++) free(m->pages[i]);
    free(m->pages);
    m->pages = NULL;
    m->count = 0;
}

/* Calls visit for each run of present bytes, at most max bytes a run, in address order. */
static int mem_runs(const Memory *m, u32 max, int (*visit)(void *, u32, const u8 *, u32), void *ctx)
{
    u8 run[256];
    u32 start = 0, len = 0;
    for (size_t pi = 0; pi < m->count; pi++) {
        const Page *p = m->pages[pi];
        for (u32 i = 0; i < PAGE_SIZE; i++) {
            int here = p->present[i / 8] & (1u << (i % 8));
            u32 address = p->base + i;
            if (len && (!here || address != start + len || len == max)) {
                if (!visit(ctx, start, run, len)) return 0;
                len = 0;
            }
            if (here) {
                if (!len) start = address;
                run[len++] = p->data[i];
            }
        }
    }
    return len ? visit(ctx, start, run, len) : 1;
}

/* ---------------------------------------------------------------- buffers */

typedef struct Option {
    u32 type;
    u32 size;
    u8 *data;
    struct Option *next;
} Option;

typedef struct {
    Memory memory;
    Option *options;
    char password[256];
    int secure_size;
    u8 secure1[SECURE_PASSWORD_MAX], secure2[SECURE_PASSWORD_MAX];
} Hex;

void *RFPHex_Create(void)
{
    Hex *h = calloc(1, sizeof *h);
    status(h ? E_SUCCESS : E_OUT_OF_MEMORY);
    return h;
}

static void options_clear(Option **list)
{
    while (*list) {
        Option *next = (*list)->next;
        free((*list)->data);
        free(*list);
        *list = next;
    }
}

void RFPHex_Delete(void *handle)
{
    Hex *h = handle;
    if (!h) return;
    mem_clear(&h->memory);
    options_clear(&h->options);
    free(h);
}

static Option *option_find(Option *list, u32 type)
{
    for (; list; list = list->next)
        if (list->type == type) return list;
    return NULL;
}

static u32 option_set(Option **list, u32 type, u32 size, const u8 *data)
{
    Option *o = option_find(*list, type);
    u8 *copy = malloc(size ? size : 1);
    if (!copy) return E_OUT_OF_MEMORY;
    memcpy(copy, data, size);
    if (!o) {
        o = calloc(1, sizeof *o);
        if (!o) { free(copy); return E_OUT_OF_MEMORY; }
        o->type = type;
        o->next = *list;
        *list = o;
    }
    free(o->data);
    o->data = copy;
    o->size = size;
    return E_SUCCESS;
}

u32 RFPHex_SetPassword(void *handle, const char *password, u32 unused)
{
    Hex *h = handle;
    (void)unused;
    if (!h) return status(E_INVALID_HANDLE);
    snprintf(h->password, sizeof h->password, "%s", password ? password : "");
    return status(E_SUCCESS);
}

u32 RFPHex_SetSecureLoaderPassword(void *handle, int size, const u8 *first, const u8 *second)
{
    Hex *h = handle;
    if (!h) return status(E_INVALID_HANDLE);
    if (size <= 0 || size > SECURE_PASSWORD_MAX || !first || !second) return status(E_INVALID_SIZE);
    h->secure_size = size;
    memcpy(h->secure1, first, (size_t)size);
    memcpy(h->secure2, second, (size_t)size);
    return status(E_SUCCESS);
}

u32 RFPHex_SetData(void *handle, u32 address, u32 size, const u8 *data, u32 flags)
{
    Hex *h = handle;
    (void)flags;
    if (!h) return status(E_INVALID_HANDLE);
    if (size && !data) return status(E_INVALID_ARG);
    for (u32 i = 0; i < size; i++)
        if (!mem_set(&h->memory, address + i, data[i])) return status(E_OUT_OF_MEMORY);
    return status(E_SUCCESS);
}

u32 RFPHex_GetData(void *handle, u32 address, u32 size, u8 *data, u32 flags)
{
    Hex *h = handle;
    (void)flags;
    if (!h) return status(E_INVALID_HANDLE);
    if (size && !data) return status(E_INVALID_ARG);
    for (u32 i = 0; i < size; i++) mem_get(&h->memory, address + i, &data[i]);
    return status(E_SUCCESS);
}

u32 RFPHex_SetOption(void *handle, u32 type, u32 size, const u8 *data)
{
    Hex *h = handle;
    if (!h) return status(E_INVALID_HANDLE);
    if (size && !data) return status(E_INVALID_ARG);
    return status(option_set(&h->options, type, size, data));
}

u32 RFPHex_GetOption(void *handle, u32 type, u32 size, u8 *data)
{
    Hex *h = handle;
    if (!h) return status(E_INVALID_HANDLE);
    Option *o = option_find(h->options, type);
    if (!o) return status(E_NO_DATA);
    if (size < o->size || !data) return status(E_INVALID_SIZE);
    memcpy(data, o->data, o->size);
    return status(E_SUCCESS);
}

u32 RFPHex_GetOptionSize(void *handle, u32 type)
{
    Hex *h = handle;
    if (!h) { status(E_INVALID_HANDLE); return 0; }
    Option *o = option_find(h->options, type);
    status(E_SUCCESS);
    return o ? o->size : 0;
}

/* ---------------------------------------------------------------- files */

typedef struct { char *text; size_t size; } Text;

/* Reads a whole file; 0 or a status. */
static u32 read_file(const char *path, Text *out)
{
    if (!path) return E_INVALID_ARG;
    FILE *f = fopen(path, "rb");
    if (!f) return E_FILE_NOT_FOUND;
    size_t cap = 4096, n = 0, got;
    char *buf = malloc(cap + 1);
    while (buf && (got = fread(buf + n, 1, cap - n, f)) > 0) {
        n += got;
        if (n == cap) {
            char *grown = realloc(buf, (cap *= 2) + 1);
            if (!grown) { free(buf); buf = NULL; }
            buf = grown;
        }
    }
    fclose(f);
    if (!buf) return E_OUT_OF_MEMORY;
    buf[n] = 0;
    out->text = buf;
    out->size = n;
    return E_SUCCESS;
}

static int file_exists(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (f) fclose(f);
    return f != NULL;
}

static int hex_value(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    c = toupper(c);
    return c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;
}

/* Reads count bytes of hex digits from s; returns 0 on a bad digit. */
static int hex_bytes(const char *s, size_t count, u8 *out)
{
    for (size_t i = 0; i < count; i++) {
        int hi = hex_value((unsigned char)s[2 * i]), lo = hi < 0 ? -1 : hex_value((unsigned char)s[2 * i + 1]);
        if (lo < 0) return 0;
        out[i] = (u8)(hi << 4 | lo);
    }
    return 1;
}

/* Splits text into lines in place; returns the next line or NULL. */
static char *next_line(char **cursor)
{
    char *line = *cursor;
    if (!line || !*line) return NULL;
    char *end = strpbrk(line, "\r\n");
    if (end) {
        *end++ = 0;
        while (*end == '\r' || *end == '\n') end++;
    }
    *cursor = end;
    return line;
}

static u32 parse_srecord(char *text, u32 offset, Memory *m)
{
    char *cursor = text, *line;
    while ((line = next_line(&cursor))) {
        while (isspace((unsigned char)*line)) line++;
        if (!*line) continue;
        if (line[0] != 'S' || !isdigit((unsigned char)line[1])) return E_BAD_FILE;
        u8 count, record[256];
        size_t digits = strlen(line + 2);
        if (!hex_bytes(line + 2, 1, &count) || digits < 2 + 2u * count || !hex_bytes(line + 4, count, record))
            return E_BAD_FILE;
        u8 sum = count;
        for (u8 i = 0; i < count; i++) sum += record[i];
        if (sum != 0xFF || count < 1) return E_BAD_FILE;
        int kind = line[1] - '0', alen = kind == 1 ? 2 : kind == 2 ? 3 : kind == 3 ? 4 : 0;
        if (!alen) continue; /* header, count and start records */
        if (count < alen + 1) return E_BAD_FILE;
        u32 address = 0;
        for (int i = 0; i < alen; i++) address = address << 8 | record[i];
        for (int i = alen; i < count - 1; i++)
            if (!mem_set(m, address + offset + (u32)(i - alen), record[i])) return E_OUT_OF_MEMORY;
    }
    return E_SUCCESS;
}

static u32 parse_intelhex(char *text, u32 offset, Memory *m)
{
    char *cursor = text, *line;
    u32 upper = 0;
    while ((line = next_line(&cursor))) {
        while (isspace((unsigned char)*line)) line++;
        if (!*line) continue;
        u8 record[260];
        if (line[0] != ':' || !hex_bytes(line + 1, 1, record) || strlen(line + 1) < 2 * (5u + record[0])
            || !hex_bytes(line + 1, 5u + record[0], record))
            return E_BAD_FILE;
        u8 count = record[0], sum = 0;
        for (int i = 0; i < 5 + count; i++) sum += record[i];
        if (sum != 0) return E_BAD_FILE;
        u32 address = (u32)record[1] << 8 | record[2];
        switch (record[3]) {
        case 0:
            for (u8 i = 0; i < count; i++)
                if (!mem_set(m, upper + address + offset + i, record[4 + i])) return E_OUT_OF_MEMORY;
            break;
        case 1: return E_SUCCESS;
        case 2: if (count != 2) return E_BAD_FILE; upper = ((u32)record[4] << 8 | record[5]) << 4; break;
        case 4: if (count != 2) return E_BAD_FILE; upper = ((u32)record[4] << 8 | record[5]) << 16; break;
        case 3: case 5: break;
        default: return E_BAD_FILE;
        }
    }
    return E_SUCCESS;
}

/* ---- writing program files */

typedef struct { FILE *f; u32 upper; } Writer;

static void write_record(FILE *f, const char *prefix, const u8 *bytes, size_t n, u8 sum)
{
    fputs(prefix, f);
    for (size_t i = 0; i < n; i++) fprintf(f, "%02X", bytes[i]);
    fprintf(f, "%02X\n", sum);
}

static int srec_visit(void *ctx, u32 address, const u8 *data, u32 len)
{
    Writer *w = ctx;
    u8 record[1 + 4 + 256];
    record[0] = (u8)(len + 5);
    for (int i = 0; i < 4; i++) record[1 + i] = (u8)(address >> (24 - 8 * i));
    memcpy(record + 5, data, len);
    u8 sum = 0;
    for (u32 i = 0; i < len + 5; i++) sum += record[i];
    write_record(w->f, "S3", record, len + 5, (u8)~sum);
    return 1;
}

static int ihex_visit(void *ctx, u32 address, const u8 *data, u32 len)
{
    Writer *w = ctx;
    /* A run never crosses a 64 KiB boundary: the caller's runs are cut at 16 bytes and aligned. */
    if ((address >> 16) != w->upper) {
        w->upper = address >> 16;
        u8 ext[6] = { 2, 0, 0, 4, (u8)(w->upper >> 8), (u8)w->upper };
        u8 sum = 0;
        for (int i = 0; i < 6; i++) sum += ext[i];
        write_record(w->f, ":", ext, 6, (u8)-sum);
    }
    u8 record[4 + 256] = { (u8)len, (u8)(address >> 8), (u8)address, 0 };
    memcpy(record + 4, data, len);
    u8 sum = 0;
    for (u32 i = 0; i < len + 4; i++) sum += record[i];
    write_record(w->f, ":", record, len + 4, (u8)-sum);
    return 1;
}

static int aligned_visit(void *ctx, u32 address, const u8 *data, u32 len)
{
    /* Cuts runs at 16-byte boundaries so Intel HEX records never wrap a segment. */
    while (len) {
        u32 n = 16 - (address & 15);
        if (n > len) n = len;
        if (!ihex_visit(ctx, address, data, n)) return 0;
        address += n; data += n; len -= n;
    }
    return 1;
}

static void write_program(FILE *f, const Memory *m, int type)
{
    Writer w = { f, 0xFFFFFFFFu };
    if (type == FT_INTELHEX) {
        mem_runs(m, 16, aligned_visit, &w);
        fputs(":00000001FF\n", f);
    } else {
        fputs("S0030000FC\n", f);
        mem_runs(m, 16, srec_visit, &w);
        fputs("S70500000000FA\n", f);
    }
}

/* ---- the stand-in's own container: a header line, then the program text XORed with the
 * password and written as hex digits. */

static u32 crc32_of(const u8 *data, size_t n)
{
    u32 crc = 0xFFFFFFFFu;
    for (size_t i = 0; i < n; i++) {
        crc ^= data[i];
        for (int k = 0; k < 8; k++) crc = crc >> 1 ^ (0xEDB88320u & (0u - (crc & 1)));
    }
    return ~crc;
}

static u32 write_container(const char *path, int type, const char *password, const char *program, size_t n)
{
    FILE *f = fopen(path, "wb");
    if (!f) return E_CANNOT_SAVE;
    size_t plen = strlen(password);
    fprintf(f, "%s %d %08X\n", CONTAINER_MAGIC, type, crc32_of((const u8 *)password, plen));
    for (size_t i = 0; i < n; i++) {
        fprintf(f, "%02X", (u8)program[i] ^ (plen ? (u8)password[i % plen] : 0));
        if (i % 32 == 31) fputc('\n', f);
    }
    fputc('\n', f);
    return fclose(f) == 0 ? E_SUCCESS : E_CANNOT_SAVE;
}

static int container_type(const char *text)
{
    int type;
    size_t len = strlen(CONTAINER_MAGIC);
    if (strncmp(text, CONTAINER_MAGIC, len) || sscanf(text + len, "%d", &type) != 1) return 0;
    return type;
}

/* Opens a container with the password; the plain program text replaces the file's text. */
static u32 open_container(Text *t, const char *password)
{
    unsigned type, check;
    char *body = strchr(t->text, '\n');
    if (!body || sscanf(t->text + strlen(CONTAINER_MAGIC), "%u %x", &type, &check) != 2) return E_BAD_FILE;
    size_t plen = strlen(password);
    if (crc32_of((const u8 *)password, plen) != check) return E_INVALID_PASSWORD;
    char *plain = malloc(t->size + 1);
    if (!plain) return E_OUT_OF_MEMORY;
    size_t n = 0;
    for (char *s = body; *s; ) {
        if (isspace((unsigned char)*s)) { s++; continue; }
        u8 b;
        if (!hex_bytes(s, 1, &b)) { free(plain); return E_BAD_FILE; }
        plain[n] = (char)(b ^ (plen ? (u8)password[n % plen] : 0));
        n++;
        s += 2;
    }
    plain[n] = 0;
    free(t->text);
    t->text = plain;
    t->size = n;
    return E_SUCCESS;
}

/* Parses a program file (S-record, Intel HEX or container) into memory. */
static u32 load_program(const char *path, const char *password, u32 offset, Memory *m)
{
    Text t;
    u32 r = read_file(path, &t);
    if (r) return r;
    if (container_type(t.text)) r = open_container(&t, password);
    if (!r) {
        char *s = t.text;
        while (isspace((unsigned char)*s)) s++;
        r = *s == 'S' ? parse_srecord(s, offset, m) : *s == ':' ? parse_intelhex(s, offset, m) : E_BAD_FILE;
    }
    free(t.text);
    return r;
}

static u32 load_into(Hex *h, const char *path, u32 offset)
{
    Memory loaded = { 0 };
    u32 r = load_program(path, h->password, offset, &loaded);
    /* Only a file read whole changes the buffer. */
    for (size_t i = 0; !r && i < loaded.count; i++)
        for (u32 k = 0; k < PAGE_SIZE; k++) {
            u8 value;
            if (mem_get(&loaded, loaded.pages[i]->base + k, &value) && !mem_set(&h->memory, loaded.pages[i]->base + k, value))
                r = E_OUT_OF_MEMORY;
        }
    mem_clear(&loaded);
    return r;
}

u32 RFPHex_LoadFileOffset(void *handle, const char *path, u32 offset, u32 flags)
{
    Hex *h = handle;
    (void)flags;
    if (!h) return status(E_INVALID_HANDLE);
    return status(load_into(h, path, offset));
}

u32 RFPHex_LoadBinary(void *handle, u32 address, const char *path, u32 flags)
{
    Hex *h = handle;
    (void)flags;
    if (!h) return status(E_INVALID_HANDLE);
    Text t;
    u32 r = read_file(path, &t);
    if (r) return status(r);
    for (size_t i = 0; !r && i < t.size; i++)
        if (!mem_set(&h->memory, address + (u32)i, (u8)t.text[i])) r = E_OUT_OF_MEMORY;
    free(t.text);
    return status(r);
}

/* A key file is hex digits, white space between them allowed. */
static u32 read_key(const char *path, u8 **bytes, u32 *size)
{
    Text t;
    u32 r = read_file(path, &t);
    if (r) return r;
    u8 *out = malloc(t.size / 2 + 1);
    u32 n = 0;
    for (char *s = t.text; out && *s; ) {
        if (isspace((unsigned char)*s)) { s++; continue; }
        if (!hex_bytes(s, 1, &out[n])) { r = E_BAD_FILE; break; }
        n++;
        s += 2;
    }
    free(t.text);
    if (!out) return E_OUT_OF_MEMORY;
    if (!r && n == 0) r = E_BAD_FILE;
    if (r) { free(out); return r; }
    *bytes = out;
    *size = n;
    return E_SUCCESS;
}

u32 RFPHex_LoadKey(void *handle, u32 type, const char *path, u32 flags)
{
    Hex *h = handle;
    (void)flags;
    if (!h) return status(E_INVALID_HANDLE);
    u8 *key;
    u32 size, r = read_key(path, &key, &size);
    if (r) return status(r);
    r = option_set(&h->options, type, size, key);
    free(key);
    return status(r);
}

u32 RFPHex_LoadUserKey(void *handle, u32 number, const char *path, u32 flags)
{
    Hex *h = handle;
    (void)flags;
    if (!h) return status(E_INVALID_HANDLE);
    u8 *key;
    u32 size, r = read_key(path, &key, &size);
    if (r) return status(r);
    for (u32 i = 0; i < size; i++)
        if (!mem_set(&h->memory, number + i, key[i])) r = E_OUT_OF_MEMORY;
    free(key);
    return status(r);
}

/* Writes the program text of m into a string. */
static char *program_text(const Memory *m, int type, size_t *n)
{
    char *text = NULL;
    FILE *f = open_memstream(&text, n);
    if (!f) return NULL;
    write_program(f, m, type);
    fclose(f);
    return text;
}

static int is_container_type(u32 type) { return type == FT_RPE || type == FT_RPE_IMAGE || type == FT_RPE_SECURE; }

u32 RFPHex_SaveFile(void *handle, const char *path, u32 type, u32 flags)
{
    Hex *h = handle;
    if (!h) return status(E_INVALID_HANDLE);
    if (!path) return status(E_INVALID_ARG);
    int container = is_container_type(type) || (flags & FLAG_ENCRYPT);
    if (!container && type != FT_SRECORD && type != FT_INTELHEX) return status(E_UNSUPPORTED_FILE);
    if (!(flags & FLAG_OVERWRITE) && file_exists(path)) return status(E_FILE_ALREADY_EXISTS);
    if (container) {
        size_t n;
        char *text = program_text(&h->memory, FT_SRECORD, &n);
        if (!text) return status(E_OUT_OF_MEMORY);
        u32 r = write_container(path, is_container_type(type) ? (int)type : FT_RPE, h->password, text, n);
        free(text);
        return status(r);
    }
    FILE *f = fopen(path, "wb");
    if (!f) return status(E_CANNOT_SAVE);
    write_program(f, &h->memory, (int)type);
    return status(fclose(f) == 0 ? E_SUCCESS : E_CANNOT_SAVE);
}

u32 RFPHex_SaveBinary(void *handle, const char *path, u32 address, u32 size, u32 flags)
{
    Hex *h = handle;
    if (!h) return status(E_INVALID_HANDLE);
    if (!path) return status(E_INVALID_ARG);
    if (!(flags & FLAG_OVERWRITE) && file_exists(path)) return status(E_FILE_ALREADY_EXISTS);
    FILE *f = fopen(path, "wb");
    if (!f) return status(E_CANNOT_SAVE);
    for (u32 i = 0; i < size; i++) {
        u8 value;
        mem_get(&h->memory, address + i, &value);
        fputc(value, f);
    }
    return status(fclose(f) == 0 ? E_SUCCESS : E_CANNOT_SAVE);
}

u32 RFPHex_CheckFileType(const char *path, u32 *type)
{
    Text t;
    u32 r = read_file(path, &t);
    *type = 0;
    if (r) return status(r);
    char *s = t.text;
    while (isspace((unsigned char)*s)) s++;
    int container = container_type(s);
    if (container) *type = (u32)container;
    else if (s[0] == 'S' && isdigit((unsigned char)s[1])) *type = FT_SRECORD;
    else if (s[0] == ':') *type = FT_INTELHEX;
    else if (*s) {
        *type = FT_KEY;
        for (; *s; s++)
            if (!isxdigit((unsigned char)*s) && !isspace((unsigned char)*s)) *type = 0;
    }
    free(t.text);
    return status(*type ? E_SUCCESS : E_UNSUPPORTED_FILE);
}

u32 RFPHex_GetFileInfo(const char *path, u32 *size, u32 *crc)
{
    Text t;
    u32 r = read_file(path, &t);
    *size = *crc = 0;
    if (r) return status(r);
    *size = (u32)t.size;
    *crc = crc32_of((const u8 *)t.text, t.size);
    free(t.text);
    return status(E_SUCCESS);
}

/* ---- the older version's file helpers */

u32 RFPHex_Encrypt(const char *path, const char *output, const char *password, u32 flags)
{
    if (!output) return status(E_INVALID_ARG);
    if (!(flags & FLAG_OVERWRITE) && file_exists(output)) return status(E_FILE_ALREADY_EXISTS);
    Memory m = { 0 };
    u32 r = load_program(path, "", 0, &m);
    if (!r) {
        size_t n;
        char *text = program_text(&m, FT_SRECORD, &n);
        r = text ? write_container(output, FT_RPE, password ? password : "", text, n) : E_OUT_OF_MEMORY;
        free(text);
    }
    mem_clear(&m);
    return status(r);
}

u32 RFPHex_Decrypt(const char *path, const char *output, const char *password, u32 flags)
{
    if (!output) return status(E_INVALID_ARG);
    if (!(flags & FLAG_OVERWRITE) && file_exists(output)) return status(E_FILE_ALREADY_EXISTS);
    Text t;
    u32 r = read_file(path, &t);
    if (r) return status(r);
    r = container_type(t.text) ? open_container(&t, password ? password : "") : E_UNSUPPORTED_FILE;
    if (!r) {
        FILE *f = fopen(output, "wb");
        r = f && fwrite(t.text, 1, t.size, f) == t.size ? E_SUCCESS : E_CANNOT_SAVE;
        if (f && fclose(f)) r = E_CANNOT_SAVE;
    }
    free(t.text);
    return status(r);
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

u32 RFP_ReadProfileString(const char *path, const char *section, const char *key, char *buffer, u32 capacity)
{
    if (!section || !key || !buffer || !capacity) return status(E_INVALID_ARG);
    buffer[0] = 0;
    Text t;
    u32 r = read_file(path, &t);
    if (r) return status(r);
    char *cursor = t.text, *line;
    int in_section = 0;
    r = E_NO_DATA;
    while (r && (line = next_line(&cursor))) {
        line = trim(line);
        if (*line == '[') {
            char *close = strchr(line, ']');
            if (close) *close = 0;
            in_section = strcasecmp(trim(line + 1), section) == 0;
        } else if (in_section && *line != ';' && *line != '#') {
            char *eq = strchr(line, '=');
            if (eq) {
                *eq = 0;
                if (strcasecmp(trim(line), key) == 0) {
                    snprintf(buffer, capacity, "%s", trim(eq + 1));
                    r = E_SUCCESS;
                }
            }
        }
    }
    free(t.text);
    return status(r);
}

/* ---------------------------------------------------------------- the simulated tool and device */

#pragma pack(push, 1)
typedef struct { char name[64]; char desc[80]; u8 enable; u32 flag; } CommListInfo;
typedef struct { char name[64]; u32 version_old; u32 version; uint16_t vcc; u32 reserved; } CommStatus;
typedef struct { u32 area_type, target, addr_type, start, end; } InfoAreaData;
typedef struct {
    u8 setup_required;
    u32 osc_min, osc_max, cpu_min, cpu_max, pclk_min, pclk_max;
    u8 supportclk_num, supportclk[8], cpuratio_num;
    uint16_t cpuratio[32];
    u8 pclkratio_num;
    uint16_t pclkratio[32];
} ClockInfo;
typedef struct { u8 setup_required; u32 cpu_clock, peri_clock; u8 baud_type; u32 baud_min, baud_max, baud_num, baud_default; } BaudrateInfo;
typedef struct { u32 area, address, size, write_unit, erase_unit, sum_unit, read_unit, attribute; char name[64]; } MemoryAreaInfo;
#pragma pack(pop)

typedef u32 (*IProc)(void *, u32, u32, u32, void *);
typedef u32 (*QProc)(void *, u32, u32, u32, void *, u32 *);
typedef void (*DProc)(void *, u32, u32, void *);

/* InformationEventType, EventProcessType, DeviceInfoType and DeviceStringType values. */
enum { EV_BEGIN, EV_END, EV_PROGRESS, EV_AREA, EV_WARNING, EV_MESSAGE };
enum { PID_CONNECT = 2, PID_SETUP = 3, PID_BLANKCHECK = 4, PID_ERASE = 5, PID_WRITE = 6, PID_READ = 8, PID_CHECKSUM = 9, PID_VERIFY = 10, PID_ERASECHIP = 11 };
enum { DS_NAME = 100, DS_BOOT = 101, DS_CODE = 903, DS_ID = 904, DS_EXT_NAME = 910, DS_EXT_MAKER = 912, DS_EXT_TYPE = 913, DS_EXT_DENSITY = 914 };
enum { SEC_ID = 1 };

#define MAX_AREAS 8

typedef struct {
    u32 device_type, protocol;
    const char *name, *boot_version, *code, *unique_id;
    u32 info[16][2]; /* DeviceInfoType and value pairs, 0-terminated */
    u32 osc_min, osc_max;
    u32 bauds[4], baud_default;
    u32 id_size; /* a device with an ID holds it from the start */
    MemoryAreaInfo areas[MAX_AREAS];
} DeviceDef;

/* AreaType and ProtocolType values in the table. */
#define CODE1 0x1u
#define DATA1 0x10u
#define CONFIG1 0x10000u

static const DeviceDef g_devices[] = {
    { 7, 44, "R7FA8SIM", "V2.01", "RA8-SIM", "0123456789ABCDEF0123456789ABCDEF",
      { { 3, 0 }, { 7, 16 }, { 10, 1 }, { 11, 2 }, { 30, 1 }, { 31, 1 }, { 32, 1 }, { 50, 1 }, { 200, 2 } },
      8000000, 48000000, { 115200, 1000000, 1500000 }, 115200, 0,
      { { CODE1, 0x00000000, 0x20000, 128, 0x2000, 4, 1, 0, "Code Flash 1" },
        { DATA1, 0x27000000, 0x2000, 4, 64, 4, 1, 0, "Data Flash 1" },
        { CONFIG1, 0x0300A100, 0x100, 16, 0x100, 4, 1, 0, "Config Area" } } },
    { 3, 4, "R5F10SIM", "V1.10", "RL78-SIM", "",
      { { 10, 1 }, { 11, 4 }, { 14, 1 }, { 30, 1 }, { 31, 1 }, { 32, 1 } },
      1000000, 20000000, { 115200, 250000, 500000, 1000000 }, 115200, 0,
      { { CODE1, 0x00000000, 0x10000, 4, 0x400, 1, 1, 0, "Code Flash" },
        { DATA1, 0x000F1000, 0x2000, 1, 0x400, 1, 1, 0, "Data Flash" } } },
    { 2, 31, "R7F70SIM", "V3.00", "RH850-SIM", "00112233445566778899AABBCCDDEEFF",
      { { 3, 32 }, { 4, 8 }, { 5, 32 }, { 6, 32 }, { 8, 32 }, { 10, 1 }, { 11, 2 }, { 30, 1 }, { 31, 1 }, { 32, 1 } },
      8000000, 24000000, { 115200, 500000, 1000000, 2000000 }, 115200, 32,
      { { CODE1, 0x00000000, 0x20000, 256, 0x2000, 1, 1, 0, "Code Flash 1" },
        { DATA1, 0xFF200000, 0x8000, 4, 64, 1, 1, 0, "Data Flash 1" } } },
};

static const struct { u32 comm; const char *name, *desc; u8 enable; u32 version, version_old; } g_ports[] = {
    { 1, "COM1", "Simulated serial port 1", 1, 0, 0 },
    { 1, "COM2", "Simulated serial port 2 (in use)", 0, 0, 0 },
    { 3, "USB-SIM-0001", "Simulated USB direct", 1, 0x01000000, 0x01000000 },
    { 10, "E1-SIM-0001", "Simulated E1", 1, 0x02010000, 0x02010000 },
    { 11, "E20-SIM-0001", "Simulated E20", 1, 0x02010000, 0x02010000 },
    { 12, "E2-SIM-0001", "Simulated E2", 1, 0x03020001, 0x03020001 },
    { 13, "E2L-SIM-0001", "Simulated E2 Lite", 1, 0x03020002, 0x03020001 },
    { 100, "JLINK-SIM-0001", "Simulated J-Link", 1, 0x07000000, 0x07000000 },
};

#pragma pack(push, 1)
typedef struct {
    char name[64], loader_file_name[256], device_name[64];
    u32 start_address;
    char external_memory_name[64];
    u32 external_memory_size, write_unit;
    u8 sector_num;
    u32 sector_size[32], sector_count[32];
} ExternalLoaderInfo;
#pragma pack(pop)

typedef struct Loader {
    ExternalLoaderInfo info;
    struct Loader *next;
} Loader;

static void loaders_clear(Loader **list)
{
    while (*list) {
        Loader *next = (*list)->next;
        free(*list);
        *list = next;
    }
}

static u32 def_info(const DeviceDef *def, u32 type)
{
    for (int i = 0; i < 16 && def->info[i][0]; i++)
        if (def->info[i][0] == type) return def->info[i][1];
    return 0;
}

typedef struct {
    const DeviceDef *def;
    size_t port;
    IProc iproc;
    QProc qproc;
    DProc dproc;
    int connected;
    u32 voltage, io_value, io_mask, baudrate, clock;
    u8 connect_id[64];
    u32 connect_id_size;
    u8 id[64]; /* the ID the device holds, id_size bytes */
    MemoryAreaInfo areas[MAX_AREAS];
    int area_count;
    Memory memory; /* erased bytes read 0xFF */
    Option *options; /* flash options the device holds */
    struct Loader *loaders;
} Device;

u32 RFP_GetCommList(u32 comm, u32 max, CommListInfo *info)
{
    u32 count = 0;
    for (size_t i = 0; i < sizeof g_ports / sizeof g_ports[0]; i++) {
        if (g_ports[i].comm != comm || count >= max) continue;
        memset(&info[count], 0, sizeof info[count]);
        snprintf(info[count].name, sizeof info[count].name, "%s", g_ports[i].name);
        snprintf(info[count].desc, sizeof info[count].desc, "%s", g_ports[i].desc);
        info[count].enable = g_ports[i].enable;
        count++;
    }
    status(E_SUCCESS);
    return count;
}

void *RFP_Open(u32 device_type, u32 comm, const char *name, u32 interface, u32 flags, IProc iproc, QProc qproc)
{
    (void)interface;
    (void)flags;
    size_t port = sizeof g_ports / sizeof g_ports[0];
    for (size_t i = 0; i < port; i++)
        if (g_ports[i].comm == comm && name && strcmp(g_ports[i].name, name) == 0) port = i;
    if (port == sizeof g_ports / sizeof g_ports[0]) { status(E_COMM_NOT_FOUND); return NULL; }
    if (!g_ports[port].enable) { status(E_COMM_ALREADY_USED); return NULL; }
    const DeviceDef *def = NULL;
    for (size_t i = 0; i < sizeof g_devices / sizeof g_devices[0]; i++)
        if (g_devices[i].device_type == device_type) def = &g_devices[i];
    if (!def) { status(E_UNSUPPORTED_DEVICE); return NULL; }
    Device *d = calloc(1, sizeof *d);
    if (!d) { status(E_OUT_OF_MEMORY); return NULL; }
    d->def = def;
    d->port = port;
    d->iproc = iproc;
    d->qproc = qproc;
    d->baudrate = def->baud_default;
    for (u32 i = 0; i < def->id_size; i++) d->id[i] = (u8)(0x10 + i);
    for (int i = 0; i < MAX_AREAS && def->areas[i].size; i++) d->areas[d->area_count++] = def->areas[i];
    if (def_info(def, 50)) { /* a TrustZone device starts in the SSD lifecycle state */
        u8 ssd[4] = { 2, 0, 0, 0 };
        option_set(&d->options, 112, sizeof ssd, ssd);
    }
    status(E_SUCCESS);
    return d;
}

u32 RFP_Close(void *handle, u32 type)
{
    Device *d = handle;
    (void)type;
    if (!d) return status(E_INVALID_HANDLE);
    mem_clear(&d->memory);
    options_clear(&d->options);
    loaders_clear(&d->loaders);
    free(d);
    return status(E_SUCCESS);
}

u32 RFP_SetDrvConfig(void *handle, u32 type, DProc proc)
{
    Device *d = handle;
    (void)type;
    if (!d) return status(E_INVALID_HANDLE);
    d->dproc = proc;
    return status(E_SUCCESS);
}

u32 RFP_GetCommStatus(void *handle, CommStatus *out)
{
    Device *d = handle;
    if (!d || !out) return status(E_INVALID_HANDLE);
    memset(out, 0, sizeof *out);
    if (g_ports[d->port].comm == 1) snprintf(out->name, sizeof out->name, "Serial tool on %s", g_ports[d->port].name);
    else snprintf(out->name, sizeof out->name, "%s", g_ports[d->port].name);
    out->version = g_ports[d->port].version;
    out->version_old = g_ports[d->port].version_old;
    out->vcc = (uint16_t)d->voltage;
    return status(E_SUCCESS);
}

u32 RFP_SetPowerSupply(void *handle, uint16_t value)
{
    Device *d = handle;
    if (!d) return status(E_INVALID_HANDLE);
    /* 0 switches the supply off; otherwise 1.8 V to 5.5 V, in units of 10 mV. */
    if (value != 0 && (value < 180 || value > 550)) return status(E_BAD_VOLTAGE);
    d->voltage = value;
    return status(E_SUCCESS);
}

u32 RFP_SetIO(void *handle, u32 value, u32 mask)
{
    Device *d = handle;
    if (!d) return status(E_INVALID_HANDLE);
    d->io_value = value;
    d->io_mask = mask;
    return status(E_SUCCESS);
}

u32 RFP_SetConnectInfo(void *handle, u32 type, u32 size, const u8 *data)
{
    Device *d = handle;
    if (!d) return status(E_INVALID_HANDLE);
    if (type != SEC_ID) return status(E_INVALID_ARG);
    if (size > sizeof d->connect_id || (size && !data)) return status(E_INVALID_SIZE);
    memcpy(d->connect_id, data, size);
    d->connect_id_size = size;
    return status(E_SUCCESS);
}

/* ---- events */

static void event(Device *d, u32 type, u32 pid, u32 param, void *data)
{
    if (d->iproc) d->iproc(d, type, pid, param, data);
}

static void message(Device *d, u32 pid, const char *text)
{
    event(d, EV_MESSAGE, pid, 1, (void *)text);
}

static void progress(Device *d, u32 pid, u32 done, u32 total)
{
    u32 bytes = done;
    event(d, EV_PROGRESS, pid, total ? (u32)((uint64_t)done * 100 / total) : 100, &bytes);
}

static void area_event(Device *d, u32 pid, u32 area, u32 start, u32 end)
{
    InfoAreaData data = { 1, area, 2, start, end };
    event(d, EV_AREA, pid, 0, &data);
}

static u32 end_event(Device *d, u32 pid, u32 code)
{
    event(d, EV_END, pid, code, NULL);
    return status(code);
}

/* A simulated command and its reply through the driver callback: a command byte, then data. */
static void exchange(Device *d, u8 command, const u8 *data, u32 size)
{
    if (!d->dproc) return;
    u8 packet[1 + 64];
    if (size > 64) size = 64;
    packet[0] = command;
    if (size) memcpy(packet + 1, data, size);
    d->dproc(d, 0, size + 1, packet);
    u8 reply[2] = { command, 0x06 }; /* acknowledged */
    d->dproc(d, 1, sizeof reply, reply);
}

static int offers_baudrate(const DeviceDef *def, u32 rate)
{
    for (int i = 0; i < 4; i++)
        if (def->bauds[i] && def->bauds[i] == rate) return 1;
    return 0;
}

u32 RFP_ConnectEx(void *handle, u32 mode, u32 baudrate, u32 flags, void *hex)
{
    Device *d = handle;
    (void)mode;
    (void)hex;
    if (!d) return status(E_INVALID_HANDLE);
    if (baudrate && !offers_baudrate(d->def, baudrate)) return status(E_BAD_BAUDRATE);
    event(d, EV_BEGIN, PID_CONNECT, 0, NULL);
    message(d, PID_CONNECT, "Connecting to the device.");
    exchange(d, 0x00, NULL, 0);
    if (d->def->id_size) {
        /* The device holds an ID: ask for it, starting from the one given through SetConnectInfo. */
        u8 id[64];
        u32 size = d->def->id_size, unused = 0;
        memset(id, 0xFF, sizeof id);
        memcpy(id, d->connect_id, d->connect_id_size < size ? d->connect_id_size : size);
        if (d->qproc) d->qproc(d, 0, SEC_ID, size, id, &unused);
        exchange(d, 0x15, id, size);
        if (memcmp(id, d->id, size) != 0) {
            /* ConnectFlags.ForceConnect connects anyway, with an IDMismatch warning. */
            if (!(flags & 0x10)) return end_event(d, PID_CONNECT, E_DEV_AUTHENTICATION);
            event(d, EV_WARNING, PID_CONNECT, 0x83000001u, NULL);
        }
    }
    if (baudrate) d->baudrate = baudrate;
    d->connected = 1;
    message(d, PID_CONNECT, "Connected.");
    progress(d, PID_CONNECT, 1, 1);
    return end_event(d, PID_CONNECT, E_SUCCESS);
}

static u32 check_connected(Device *d)
{
    if (!d) return E_INVALID_HANDLE;
    return d->connected ? E_SUCCESS : E_ILLEGAL_CALL;
}

u32 RFP_GetClockInfo(void *handle, ClockInfo *info)
{
    Device *d = handle;
    u32 r = check_connected(d);
    if (r) return status(r);
    memset(info, 0, sizeof *info);
    info->setup_required = d->def->protocol == 31;
    info->osc_min = d->def->osc_min;
    info->osc_max = d->def->osc_max;
    info->cpu_min = d->def->osc_min;
    info->cpu_max = d->def->osc_max * 4;
    info->pclk_min = d->def->osc_min;
    info->pclk_max = d->def->osc_max * 2;
    return status(E_SUCCESS);
}

u32 RFP_SetupClock(void *handle, u8 option, u32 clock, u32 pll, u32 system)
{
    Device *d = handle;
    (void)option;
    (void)pll;
    (void)system;
    u32 r = check_connected(d);
    if (r) return status(r);
    if (clock < d->def->osc_min || clock > d->def->osc_max) return status(E_DEV_OSC_CLOCK);
    d->clock = clock;
    return status(E_SUCCESS);
}

u32 RFP_GetBaudrateInfo(void *handle, BaudrateInfo *info, u32 *rates)
{
    Device *d = handle;
    u32 r = check_connected(d);
    if (r) return status(r);
    memset(info, 0, sizeof *info);
    info->cpu_clock = d->clock ? d->clock : d->def->osc_max;
    info->peri_clock = info->cpu_clock;
    info->baud_min = d->def->bauds[0];
    for (int i = 0; i < 4 && d->def->bauds[i]; i++) {
        rates[info->baud_num++] = d->def->bauds[i];
        info->baud_max = d->def->bauds[i];
    }
    info->baud_default = d->def->baud_default;
    return status(E_SUCCESS);
}

u32 RFP_SetupBaudrate(void *handle, u32 rate)
{
    Device *d = handle;
    u32 r = check_connected(d);
    if (r) return status(r);
    if (!offers_baudrate(d->def, rate)) return status(E_BAD_BAUDRATE);
    exchange(d, 0x34, (const u8 *)&rate, sizeof rate);
    d->baudrate = rate;
    return status(E_SUCCESS);
}

static const MemoryAreaInfo *find_area(const Device *d, u32 area)
{
    for (int i = 0; i < d->area_count; i++)
        if (d->areas[i].area == area) return &d->areas[i];
    return NULL;
}

u32 RFP_GetDeviceString(void *handle, u32 type, char *buffer)
{
    Device *d = handle;
    u32 r = check_connected(d);
    if (r) return status(r);
    const char *text;
    switch (type) {
    case DS_NAME: text = d->def->name; break;
    case DS_BOOT: text = d->def->boot_version; break;
    case DS_CODE: text = d->def->code; break;
    case DS_ID: text = d->def->unique_id; break;
    case DS_EXT_NAME: text = d->loaders ? d->loaders->info.external_memory_name : ""; break;
    case DS_EXT_MAKER: case DS_EXT_TYPE: case DS_EXT_DENSITY: text = ""; break;
    default: return status(E_INVALID_ARG);
    }
    snprintf(buffer, 128, "%s", text);
    return status(E_SUCCESS);
}

u32 RFP_GetDeviceInfo(void *handle, u32 type, u32 *value)
{
    Device *d = handle;
    u32 r = check_connected(d);
    *value = 0;
    if (r) return status(r);
    if (type == 902) { *value = d->def->protocol; return status(E_SUCCESS); }
    if (type == 1) { *value = (u32)d->area_count; return status(E_SUCCESS); }
    static const u32 known[] = { 3, 4, 5, 6, 7, 8, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 30, 31, 32, 50, 200, 911 };
    int found = 0;
    for (size_t i = 0; i < sizeof known / sizeof known[0]; i++) found |= known[i] == type;
    if (!found) return status(E_INVALID_ARG);
    *value = def_info(d->def, type);
    /* An external loader adds its memory. */
    if (d->loaders && type == 19) *value = 1;
    if (d->loaders && type == 911) *value = d->loaders->info.external_memory_size;
    return status(E_SUCCESS);
}

uint8_t RFP_GetMemoryInfo(void *handle, MemoryAreaInfo *list)
{
    Device *d = handle;
    u32 r = check_connected(d);
    status(r);
    if (r) return 0;
    memcpy(list, d->areas, (size_t)d->area_count * sizeof *list);
    return (uint8_t)d->area_count;
}

/* ---- memory operations */

enum { FF_NO_ERASE = 0x20, FF_VERIFY = 0x10000 };
enum { AP_ERASE_CHIP = 0x1, AP_ERASE_ALL = 0x2, AP_ERASE_RANGE = 0x4, AP_WRITE = 0x10, AP_VERIFY = 0x20,
       AP_WRITE_OPTIONS = 0x100, AP_VERIFY_OPTIONS = 0x200, AP_SUM_DEVICE = 0x1000, AP_SUM_FILE = 0x2000 };
#define AP_IGNORE_RANGE 0x01000000u
#define AREA_ALL 0x00FFFFFFu
#define AREA_CHIP 0xFFFFFFFFu

/* A connected device and a buffer handle. */
static u32 check_with_buffer(Device *d, const void *hex)
{
    u32 r = check_connected(d);
    return r ? r : hex ? E_SUCCESS : E_INVALID_HANDLE;
}

static const MemoryAreaInfo *area_at(const Device *d, u32 address)
{
    for (int i = 0; i < d->area_count; i++)
        if (address - d->areas[i].address < d->areas[i].size) return &d->areas[i];
    return NULL;
}

static void begin(Device *d, u32 pid) { event(d, EV_BEGIN, pid, 0, NULL); }

static u8 device_byte(const Device *d, u32 address)
{
    u8 value;
    mem_get(&d->memory, address, &value);
    return value;
}

/* Erasing returns bytes to the not-held state, which reads 0xFF. */
static void erase_bytes(Device *d, u32 start, u32 end)
{
    for (u32 a = start;; a++) {
        Page *p = page_find(&d->memory, a & ~(PAGE_SIZE - 1));
        if (p) p->present[(a & (PAGE_SIZE - 1)) / 8] &= (u8)~(1u << (a % 8));
        if (a == end) break;
    }
}

static void erase_area(Device *d, u32 pid, const MemoryAreaInfo *a)
{
    area_event(d, pid, a->area, a->address, a->address + a->size - 1);
    erase_bytes(d, a->address, a->address + a->size - 1);
    exchange(d, 0x22, (const u8 *)&a->address, 4);
    progress(d, pid, a->size, a->size);
}

/* Erases the erase blocks that the range touches. */
static u32 erase_range(Device *d, u32 pid, u32 start, u32 end)
{
    const MemoryAreaInfo *a = area_at(d, start);
    if (!a || area_at(d, end) != a) return E_AREA_OVER;
    u32 unit = a->erase_unit ? a->erase_unit : a->size;
    u32 first = a->address + (start - a->address) / unit * unit;
    u32 last = a->address + (end - a->address) / unit * unit + unit - 1;
    area_event(d, pid, a->area, first, last);
    erase_bytes(d, first, last);
    progress(d, pid, last - first + 1, last - first + 1);
    return E_SUCCESS;
}

u32 RFP_Erase(void *handle, u32 area, u32 flags)
{
    Device *d = handle;
    (void)flags;
    u32 r = check_connected(d);
    if (r) return status(r);
    const MemoryAreaInfo *one = area == AREA_ALL || area == AREA_CHIP ? NULL : find_area(d, area);
    if (!one && area != AREA_ALL && area != AREA_CHIP) return status(E_UNSUPPORTED_AREA);
    u32 pid = area == AREA_CHIP ? PID_ERASECHIP : PID_ERASE;
    begin(d, pid);
    for (int i = 0; i < d->area_count; i++)
        if (!one || &d->areas[i] == one) erase_area(d, pid, &d->areas[i]);
    return end_event(d, pid, E_SUCCESS);
}

static int range_blank(const Device *d, u32 start, u32 end)
{
    for (u32 a = start;; a++) {
        if (device_byte(d, a) != 0xFF) return 0;
        if (a == end) return 1;
    }
}

u32 RFP_BlankCheck(void *handle, u32 area, u32 flags, u32 *result)
{
    Device *d = handle;
    (void)flags;
    *result = 0;
    u32 r = check_connected(d);
    if (r) return status(r);
    const MemoryAreaInfo *a = find_area(d, area);
    if (!a) return status(E_UNSUPPORTED_AREA);
    begin(d, PID_BLANKCHECK);
    area_event(d, PID_BLANKCHECK, a->area, a->address, a->address + a->size - 1);
    *result = (u32)range_blank(d, a->address, a->address + a->size - 1);
    progress(d, PID_BLANKCHECK, a->size, a->size);
    return end_event(d, PID_BLANKCHECK, E_SUCCESS);
}

u32 RFP_RangeBlankCheck(void *handle, u32 start, u32 end, u32 flags, u32 *result)
{
    Device *d = handle;
    (void)flags;
    *result = 0;
    u32 r = check_connected(d);
    if (r) return status(r);
    const MemoryAreaInfo *a = area_at(d, start);
    if (!a || area_at(d, end) != a || end < start) return status(E_AREA_OVER);
    begin(d, PID_BLANKCHECK);
    area_event(d, PID_BLANKCHECK, a->area, start, end);
    *result = (u32)range_blank(d, start, end);
    progress(d, PID_BLANKCHECK, end - start + 1, end - start + 1);
    return end_event(d, PID_BLANKCHECK, E_SUCCESS);
}

typedef struct { Device *d; u32 status; } AreaCheck;

static int check_area_visit(void *ctx, u32 address, const u8 *data, u32 len)
{
    AreaCheck *c = ctx;
    (void)data;
    for (u32 i = 0; i < len; i++)
        if (!area_at(c->d, address + i)) { c->status = E_AREA_OVER; return 0; }
    return 1;
}

u32 RFP_CheckAreaOver(void *handle, void *hex)
{
    Device *d = handle;
    Hex *h = hex;
    u32 r = check_with_buffer(d, h);
    if (r) return status(r);
    AreaCheck c = { d, E_SUCCESS };
    mem_runs(&h->memory, 256, check_area_visit, &c);
    return status(c.status);
}

/* Checks that each range lies inside one area. */
static u32 check_ranges(const Device *d, u32 count, const u32 *starts, const u32 *ends)
{
    for (u32 i = 0; i < count; i++) {
        const MemoryAreaInfo *a = area_at(d, starts[i]);
        if (!a || ends[i] < starts[i] || area_at(d, ends[i]) != a) return E_AREA_OVER;
    }
    return E_SUCCESS;
}

/* Writes the buffer's bytes in a range; unerased device bytes refuse the write. */
static u32 write_range(Device *d, const Hex *h, u32 pid, u32 start, u32 end)
{
    area_event(d, pid, area_at(d, start)->area, start, end);
    for (u32 a = start;; a++) {
        u8 value;
        if (mem_get(&h->memory, a, &value)) {
            if (device_byte(d, a) != 0xFF) return E_DEV_WRITE;
            if (!mem_set(&d->memory, a, value)) return E_OUT_OF_MEMORY;
        }
        if (a == end) break;
    }
    exchange(d, 0x13, (const u8 *)&start, 4);
    progress(d, pid, end - start + 1, end - start + 1);
    return E_SUCCESS;
}

/* Compares the device with the buffer's bytes in a range. */
static u32 verify_range(Device *d, const Hex *h, u32 pid, u32 start, u32 end)
{
    area_event(d, pid, area_at(d, start)->area, start, end);
    for (u32 a = start;; a++) {
        u8 value;
        if (mem_get(&h->memory, a, &value) && device_byte(d, a) != value) return E_DEV_VERIFY;
        if (a == end) break;
    }
    progress(d, pid, end - start + 1, end - start + 1);
    return E_SUCCESS;
}

u32 RFP_RangeWriteArray(void *handle, void *hex, u32 count, const u32 *starts, const u32 *ends, u32 flags)
{
    Device *d = handle;
    Hex *h = hex;
    u32 r = check_with_buffer(d, h);
    if (r) return status(r);
    if ((r = check_ranges(d, count, starts, ends))) return status(r);
    u32 pid = flags & FF_NO_ERASE ? PID_WRITE : 7; /* EraseWrite */
    begin(d, pid);
    for (u32 i = 0; !r && i < count; i++) {
        if (!(flags & FF_NO_ERASE)) r = erase_range(d, pid, starts[i], ends[i]);
        if (!r) r = write_range(d, h, pid, starts[i], ends[i]);
        if (!r && (flags & FF_VERIFY)) r = verify_range(d, h, pid, starts[i], ends[i]);
    }
    return end_event(d, pid, r);
}

static u32 read_range(Device *d, Hex *h, u32 start, u32 end)
{
    area_event(d, PID_READ, area_at(d, start)->area, start, end);
    for (u32 a = start;; a++) {
        if (!mem_set(&h->memory, a, device_byte(d, a))) return E_OUT_OF_MEMORY;
        if (a == end) break;
    }
    exchange(d, 0x52, (const u8 *)&start, 4);
    progress(d, PID_READ, end - start + 1, end - start + 1);
    return E_SUCCESS;
}

u32 RFP_Read(void *handle, void *hex, u32 area, u32 flags)
{
    Device *d = handle;
    (void)flags;
    u32 r = check_with_buffer(d, hex);
    if (r) return status(r);
    const MemoryAreaInfo *a = find_area(d, area);
    if (!a) return status(E_UNSUPPORTED_AREA);
    begin(d, PID_READ);
    return end_event(d, PID_READ, read_range(d, hex, a->address, a->address + a->size - 1));
}

u32 RFP_RangeReadArray(void *handle, void *hex, u32 count, const u32 *starts, const u32 *ends, u32 flags)
{
    Device *d = handle;
    (void)flags;
    u32 r = check_with_buffer(d, hex);
    if (r) return status(r);
    if ((r = check_ranges(d, count, starts, ends))) return status(r);
    begin(d, PID_READ);
    for (u32 i = 0; !r && i < count; i++) r = read_range(d, hex, starts[i], ends[i]);
    return end_event(d, PID_READ, r);
}

u32 RFP_RangeCopyHex(void *handle, void *source, void *destination, u32 count, const u32 *starts, const u32 *ends, u32 flags)
{
    Hex *src = source, *dst = destination;
    (void)flags;
    if (!handle || !src || !dst) return status(E_INVALID_HANDLE);
    for (u32 i = 0; i < count; i++) {
        if (ends[i] < starts[i]) return status(E_INVALID_ADDRESS);
        for (u32 a = starts[i];; a++) {
            u8 value;
            if (mem_get(&src->memory, a, &value) && !mem_set(&dst->memory, a, value)) return status(E_OUT_OF_MEMORY);
            if (a == ends[i]) break;
        }
    }
    return status(E_SUCCESS);
}

/* ---- options */

static u32 write_option(Device *d, const Hex *h, u32 type)
{
    Option *o = option_find(h->options, type);
    if (!o) return E_OPTION_NOT_FOUND;
    exchange(d, 0x40, o->data, o->size);
    return option_set(&d->options, type, o->size, o->data);
}

/* An option the buffer holds is compared; otherwise the device must hold it. */
static u32 verify_option(Device *d, const Hex *h, u32 type)
{
    Option *mine = option_find(h->options, type), *device = option_find(d->options, type);
    if (!device) return E_DEV_VERIFY;
    if (mine && (mine->size != device->size || memcmp(mine->data, device->data, device->size))) return E_DEV_VERIFY;
    return E_SUCCESS;
}

u32 RFP_WriteDeviceOption(void *handle, void *hex, u32 type, u32 flags)
{
    Device *d = handle;
    (void)flags;
    u32 r = check_with_buffer(d, hex);
    if (r) return status(r);
    begin(d, PID_WRITE);
    return end_event(d, PID_WRITE, write_option(d, hex, type));
}

u32 RFP_ReadDeviceOption(void *handle, void *hex, u32 type, u32 flags)
{
    Device *d = handle;
    Hex *h = hex;
    (void)flags;
    u32 r = check_with_buffer(d, h);
    if (r) return status(r);
    begin(d, PID_READ);
    Option *o = option_find(d->options, type);
    r = o ? option_set(&h->options, type, o->size, o->data) : E_OPTION_NOT_FOUND;
    return end_event(d, PID_READ, r);
}

u32 RFP_VerifyDeviceOption(void *handle, void *hex, u32 type, u32 flags)
{
    Device *d = handle;
    (void)flags;
    u32 r = check_with_buffer(d, hex);
    if (r) return status(r);
    begin(d, PID_VERIFY);
    return end_event(d, PID_VERIFY, verify_option(d, hex, type));
}

/* ---- checksums and the automatic procedure */

enum { SUM_ADD32 = 0x1, SUM_CRC32 = 0x2, SUM_SUB16 = 0x4, SUM_CRC16 = 0x8, SUM_K0S = 0x10, SUM_ADD16 = 0x20 };

static u32 checksum(u32 type, const Device *d, const Hex *h, u32 count, const u32 *starts, const u32 *ends)
{
    u32 add = 0, crc32 = 0xFFFFFFFFu;
    uint16_t crc16 = 0xFFFF;
    for (u32 i = 0; i < count; i++)
        for (u32 a = starts[i];; a++) {
            u8 value = 0xFF;
            if (h) mem_get(&h->memory, a, &value); else value = device_byte(d, a);
            add += value;
            crc32 ^= value;
            for (int k = 0; k < 8; k++) crc32 = crc32 >> 1 ^ (0xEDB88320u & (0u - (crc32 & 1)));
            crc16 ^= (uint16_t)(value << 8);
            for (int k = 0; k < 8; k++) crc16 = (uint16_t)(crc16 & 0x8000 ? crc16 << 1 ^ 0x1021 : crc16 << 1);
            if (a == ends[i]) break;
        }
    switch (type) {
    case SUM_ADD32: return add;
    case SUM_CRC32: return ~crc32;
    case SUM_SUB16: return (uint16_t)(0u - add);
    case SUM_CRC16: return crc16;
    default: return (uint16_t)add; /* Add16 */
    }
}

static void report_sums(Device *d, const Hex *h, u32 sums, u32 count, const u32 *starts, const u32 *ends)
{
    static const struct { u32 type; const char *name; int digits; } kinds[] = {
        { SUM_ADD32, "32bit additive", 8 }, { SUM_CRC32, "CRC-32", 8 }, { SUM_SUB16, "16bit subtractive", 4 },
        { SUM_CRC16, "CRC-16", 4 }, { SUM_ADD16, "16bit additive", 4 },
    };
    for (size_t i = 0; i < sizeof kinds / sizeof kinds[0]; i++) {
        if (!(sums & kinds[i].type)) continue;
        char line[96];
        snprintf(line, sizeof line, "%s checksum (%s): %0*X", h ? "File" : "Device", kinds[i].name, kinds[i].digits,
                 checksum(kinds[i].type, d, h, count, starts, ends));
        message(d, PID_CHECKSUM, line);
    }
}

u32 RFP_AutoProcedure(void *handle, u32 actions, void *hex, u32 count, const u32 *starts, const u32 *ends, u32 sums, u32 flags)
{
    Device *d = handle;
    Hex *h = hex;
    u32 r = check_with_buffer(d, h);
    if (r) return status(r);
    if (sums & SUM_K0S) return status(E_UNSUPPORTED_FUNCTION);
    /* Without ranges, or with IgnoreRange, the procedure covers every area. */
    u32 area_starts[MAX_AREAS], area_ends[MAX_AREAS];
    if (!count || (flags & AP_IGNORE_RANGE)) {
        for (int i = 0; i < d->area_count; i++) {
            area_starts[i] = d->areas[i].address;
            area_ends[i] = d->areas[i].address + d->areas[i].size - 1;
        }
        count = (u32)d->area_count;
        starts = area_starts;
        ends = area_ends;
    }
    if ((r = check_ranges(d, count, starts, ends))) return status(r);
    begin(d, PID_WRITE);
    if (actions & (AP_ERASE_CHIP | AP_ERASE_ALL)) {
        message(d, PID_ERASE, actions & AP_ERASE_CHIP ? "Erasing the chip." : "Erasing all areas.");
        for (int i = 0; i < d->area_count; i++) erase_area(d, PID_ERASE, &d->areas[i]);
    }
    if (actions & AP_ERASE_RANGE) {
        message(d, PID_ERASE, "Erasing the ranges.");
        for (u32 i = 0; !r && i < count; i++) r = erase_range(d, PID_ERASE, starts[i], ends[i]);
    }
    if (!r && (actions & AP_WRITE)) {
        message(d, PID_WRITE, "Writing.");
        for (u32 i = 0; !r && i < count; i++) r = write_range(d, h, PID_WRITE, starts[i], ends[i]);
    }
    if (!r && (actions & AP_VERIFY)) {
        message(d, PID_VERIFY, "Verifying.");
        for (u32 i = 0; !r && i < count; i++) r = verify_range(d, h, PID_VERIFY, starts[i], ends[i]);
    }
    for (Option *o = h->options; !r && (actions & AP_WRITE_OPTIONS) && o; o = o->next) {
        message(d, PID_WRITE, "Writing a flash option.");
        r = write_option(d, h, o->type);
    }
    for (Option *o = h->options; !r && (actions & AP_VERIFY_OPTIONS) && o; o = o->next) {
        message(d, PID_VERIFY, "Verifying a flash option.");
        r = verify_option(d, h, o->type);
    }
    if (!r && (actions & AP_SUM_DEVICE)) report_sums(d, NULL, sums, count, starts, ends);
    if (!r && (actions & AP_SUM_FILE)) report_sums(d, h, sums, count, starts, ends);
    return end_event(d, PID_WRITE, r);
}

/* ---- boot commands */

u32 RFP_BootCommand(void *handle, u32 command, u32 flags)
{
    Device *d = handle;
    (void)flags;
    u32 r = check_connected(d);
    if (r) return status(r);
    /* SWAS recovery exists on the RH850_2B protocol only. */
    if (command != 0x1B || d->def->protocol != 31) return status(E_UNSUPPORTED_FUNCTION);
    begin(d, PID_SETUP);
    exchange(d, 0x1B, NULL, 0);
    message(d, PID_SETUP, "SWAS recovered.");
    return end_event(d, PID_SETUP, E_SUCCESS);
}

/* ---- external loaders
 * A loader description is the stand-in's own plain text: "key=value" lines with the keys name,
 * device, start, memory, size, write_unit and sector ("size,count", once for each group). */

static u32 read_loader(const char *path, ExternalLoaderInfo *info)
{
    Text t;
    u32 r = read_file(path, &t);
    if (r) return r;
    memset(info, 0, sizeof *info);
    snprintf(info->loader_file_name, sizeof info->loader_file_name, "%s", path);
    char *cursor = t.text, *line;
    while (!r && (line = next_line(&cursor))) {
        line = trim(line);
        char *eq = strchr(line, '=');
        if (!*line || *line == '#') continue;
        if (!eq) { r = E_BAD_FILE; break; }
        *eq = 0;
        char *key = trim(line), *value = trim(eq + 1), *end;
        u32 number = (u32)strtoul(value, &end, 0);
        if (!strcmp(key, "name")) snprintf(info->name, sizeof info->name, "%s", value);
        else if (!strcmp(key, "device")) snprintf(info->device_name, sizeof info->device_name, "%s", value);
        else if (!strcmp(key, "memory")) snprintf(info->external_memory_name, sizeof info->external_memory_name, "%s", value);
        else if (!strcmp(key, "start") && !*end) info->start_address = number;
        else if (!strcmp(key, "size") && !*end) info->external_memory_size = number;
        else if (!strcmp(key, "write_unit") && !*end) info->write_unit = number;
        else if (!strcmp(key, "sector") && *end == ',' && info->sector_num < 32) {
            info->sector_size[info->sector_num] = number;
            info->sector_count[info->sector_num++] = (u32)strtoul(end + 1, &end, 0);
            if (*end) r = E_BAD_FILE;
        } else r = E_BAD_FILE;
    }
    free(t.text);
    if (!r && (!info->name[0] || !info->external_memory_size || !info->sector_num)) r = E_BAD_FILE;
    return r;
}

u32 RFP_GetExternalLoaderInfo(void *handle, const char *path, ExternalLoaderInfo *info)
{
    if (!handle) return status(E_INVALID_HANDLE);
    return status(read_loader(path, info));
}

u32 RFP_SetupExternalLoader(void *handle, const char *path, const char *parameter)
{
    Device *d = handle;
    (void)parameter;
    if (!d) return status(E_INVALID_HANDLE);
    if (d->area_count >= MAX_AREAS) return status(E_UNSUPPORTED_AREA);
    Loader *l = calloc(1, sizeof *l);
    if (!l) return status(E_OUT_OF_MEMORY);
    u32 r = read_loader(path, &l->info);
    if (r) { free(l); return status(r); }
    l->next = d->loaders;
    d->loaders = l;
    /* The loader's memory becomes area ExternalFlash1 of the device. */
    MemoryAreaInfo *a = &d->areas[d->area_count++];
    memset(a, 0, sizeof *a);
    a->area = 0x300000;
    a->address = l->info.start_address;
    a->size = l->info.external_memory_size;
    a->write_unit = l->info.write_unit;
    a->erase_unit = l->info.sector_size[0];
    a->sum_unit = a->read_unit = 1;
    snprintf(a->name, sizeof a->name, "%s", l->info.external_memory_name);
    return status(E_SUCCESS);
}

u32 RFP_GetExternalLoaderList(void *handle, u32 max, ExternalLoaderInfo *list)
{
    Device *d = handle;
    if (!d) { status(E_INVALID_HANDLE); return 0; }
    u32 count = 0;
    for (Loader *l = d->loaders; l && count < max; l = l->next) list[count++] = l->info;
    status(E_SUCCESS);
    return count;
}
