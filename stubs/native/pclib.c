/*
 * Stand-in for pclib.dll, the native device and server protocol library that pclibCS
 * (pclibCS.External.Externals) imports. No device or server is behind it: it plays the peer
 * itself, in this process, so that pclibCS's own transactions run for real.
 *
 * - ln_pclib_start_communication connects at once; ln_pclib_get_state answers CONNECTED until
 *   ln_pclib_stop_communication or a host disconnect.
 * - Host disconnect: when the file named by PCLIB_HOST_DROP_FILE exists, the stand-in deletes
 *   it and drops the link (checked every 100 ms and on each get_state): the state becomes
 *   DISCONNECTED and every unfinished transaction CANCELED, with no callback, as when the
 *   peer goes away. Tests create that file to make the host drop the link.
 * - Every transaction start returns a new non-zero id; one worker thread runs the transactions
 *   in order and reports through the update callback: progress (file transfers), then FINISHED
 *   or ERROR with an ELnDpErrorCodes code and a text. A queued transaction's status reads RUNNING.
 *   Unknown ids answer NOT_A_TRANSACTION;
 *   cancel of a finished transaction is ignored. Results stay readable until stop.
 * - Files: the peer's file system is the folder named by PCLIB_REMOTE_ROOT (default
 *   /tmp/pclib-remote); a remote path is taken relative to it. Through a tunnel to peer id N
 *   the paths are relative to its sub-folder N, and a tunnel opens only where that folder exists.
 *   "\" is "/", drive "X:" the folder X, "<id>:<name>" a file of FS_STORAGE row id (root/path).
 * - cnf get_list / get_item / save keep the configuration tables in memory for the life of the
 *   process, as rows in the GenDb layouts of pclibCS.Generated.GeneratedTables (row_sizes
 *   below). A save applies all its actions or none, gives new rows the next id of their table,
 *   answers one result per action in order, and queues a CNF_NOTIFY server transaction listing
 *   the changed rows.
 * - Auth accepts any user, unless PCLIB_PASSWORD is set: then another password is refused
 *   with LN_DP_ERR_CODE_NOT_AUTH.
 * - compute_hash writes SHA-256 in hex into the caller's buffer; calc_crc32 is the zlib CRC-32.
 * - is_valid_signed_file always refuses (the licence check stays in force); firmware upgrade
 *   packages are refused for the same reason. No USB devices are found.
 * - The unit's log is the text file log/ln_log.log under PCLIB_REMOTE_ROOT, one record a line:
 *   "<unix seconds> <level 0-4> <group id> <message>" (level as ELnLogLevel, message to the end
 *   of the line). ln_pclib_download_log copies it to the local file it is given while connected
 *   (LN_RET_NAVAIL when the unit has none, LN_RET_ERR when not connected or not written);
 *   ln_pclib_decode_log_from_file reads such a file into ELnLogMsg records, which
 *   ln_pclib_free_log releases: blank lines are skipped, any other line that is no record, or an
 *   unreadable file, answers LN_RET_ERR. The messages are plain text, so the format-string file
 *   is not needed to decode; ln_pclib_get_fmtstr_data reads from it only the log group names,
 *   one a line, line n (from 0) naming group id n, and gives no message formats.
 *   The in-memory log (ln_pclib_get_log_in_mem) is always empty.
 */
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

/* ELnRet, ELnBool, ELnPclibState, ELnDpTransactionStatus */
enum { LN_RET_OK, LN_RET_ERR, LN_RET_NO_MEM, LN_RET_INVAL, LN_RET_NAVAIL };
enum { LN_FALSE, LN_TRUE };
enum { DISCONNECTED, CONNECTED };
enum { CREATED, RUNNING, FINISHED, ERROR, CANCELED, NOT_A_TRANSACTION };
/* ELnPacketsId, the transaction types */
enum { T_UNKNOWN, T_VERSION, T_AUTH, T_FILE_SEND, T_FILE_RECV, T_CNF_INSERT, T_CNF_GET_LIST,
       T_CNF_GET_ITEM, T_CNF_UPDATE, T_CNF_REMOVE, T_UPGRADE_FW, T_FILE_LIST, T_GET_ID,
       T_CNF_SAVE, T_CNF_NOTIFY,
       /* requests without a packet id of their own; their type reads as T_UNKNOWN */
       T_FILE_CRC = 100, T_FILE_REMOVE, T_CREATE_DIR, T_TUNNEL_OPEN, T_TUNNEL_CLOSE, T_VERSION2 };
/* ELnCRUDType */
enum { CRUD_DELETE, CRUD_UPDATE, CRUD_CREATE };
/* ELnDpErrorCodes */
enum { E_NOT_AUTH = 10, E_FILE_NOT_FOUND = 12, E_CANNOT_OPEN, E_CNF_GET_ITEM = 18, E_CNF_GET_LIST,
       E_UPGRADE_PKG_NOT_VALID = 22, E_DIR_NOT_FOUND, E_FILE_REMOVE = 31,
       E_FILE_NOT_SAVED, E_UNKNOWN_TUNNEL = 42, E_FILE_DIR_NOT_CREATED = 33, E_DEVICE_NOT_FOUND = 39 };

#define MAX_PATH_LEN 255
#define VERSION_STAND_IN {1, 0, 0, 0, 0}

/*
 * Marshalled size of each GenDb row class, indexed by GenTABLE_TYPE. A new table is one more
 * line here, in the enum's order.
 */
static const uint32_t row_sizes[] = {
    208,  /* PARAM */
    20,   /* STATE_TABLE */
    1350, /* USER */
    232,  /* ROLE */
    112,  /* COMPANY */
    20,   /* USER_CHANNEL_TYPE */
    20,   /* USER_TRIGGER_TYPE */
    24,   /* NOTIFICATION */
    878,  /* LIFT */
    24,   /* USER_LIFT */
    348,  /* LIFT_GROUP */
    136,  /* CONNECTION */
    24,   /* TUNNEL */
    4984, /* LINES_CFG */
    4244, /* LINES_STATE */
    2600, /* LINE_CFG */
    4660, /* LINE_STATE */
    528,  /* CHECKING_CALL_PROCESSOR */
    436,  /* CHECKING_CALL */
    868,  /* ALARM_CALL */
    128,  /* FS_ROOT */
    738,  /* FS_STORAGE */
    216,  /* PLAN */
    744,  /* OUTGOING_CALL */
    340,  /* LIFT_TEL_NUM */
    240,  /* SCHEDULER */
    1732, /* TASK */
    528,  /* SMTP_CLIENT */
    24,   /* LIFT_GROUP_USER */
    436,  /* SHAFT */
    436,  /* CHECKING_CALL_LAST */
    864,  /* ALARM_CALL_LAST */
    732,  /* LICENSE */
    24,   /* LIFT_GROUP_PLAN */
    8460, /* REPORT */
    324,  /* REPORT_EMAIL_DESTINATION */
    24,   /* REPORT_USER_DESTINATION */
    1636, /* TASK_STATE */
    852,  /* ERROR_CALL */
    1340, /* MAP */
    16,   /* TIME */
};
#define TABLES_COUNT (sizeof row_sizes / sizeof *row_sizes)
/* FS_STORAGE: its table id, and the offsets of its root and path, UTF-8 padded with zeros */
#define FS_STORAGE_TABLE 21
#define FS_STORAGE_ROOT 112
#define FS_STORAGE_PATH 212

/* Marshalled layouts of pclibCS.External */
typedef struct { uint32_t count; void *items; } list_data_t;                    /* ELnListData */
typedef struct { char name[MAX_PATH_LEN + 1]; uint32_t attr; uint32_t size; } file_data_t;
typedef struct { int32_t action_type; int32_t table_id; void *row; } crud_action_t;
typedef struct { int32_t action_type; int32_t table_id; uint32_t new_row_id; int32_t result;
                 char error_str[MAX_PATH_LEN + 1]; } save_result_t;
typedef struct { int32_t action_type; int32_t table_id; uint32_t row_id; } notify_result_t;
typedef struct { uint32_t struct_len; uint32_t id; } row_header_t;              /* GenTableBase */

typedef void (*transaction_updated_t)(uint32_t transaction_id, void *data);

typedef struct transaction {
    uint32_t id;
    int type, status, error_code;
    uint32_t progress;
    char error_str[MAX_PATH_LEN + 1];
    void *data;
    /* request */
    char remote[4096], local[4096];
    uint32_t arg1, arg2, arg3;
    void *request;
    struct transaction *next;
} transaction_t;

typedef struct { uint8_t **rows; uint32_t count, last_id; } table_t;
typedef struct { uint16_t id; uint32_t peer_id; } tunnel_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static pthread_t worker;
static int state = DISCONNECTED, worker_running, worker_quit;
static transaction_updated_t on_updated;
static transaction_t *first, *last;
static uint32_t last_transaction_id;
static uint32_t *server_ids, server_count;
static table_t tables[TABLES_COUNT];
static tunnel_t tunnels[64];
static uint16_t last_tunnel_id;

static void set_error(transaction_t *t, int code, const char *text, const char *what)
{
    t->error_code = code;
    snprintf(t->error_str, sizeof t->error_str, "%.40s%s%.200s", text, what ? ": " : "", what ? what : "");
}

static transaction_t *find(uint32_t id)
{
    for (transaction_t *t = first; t; t = t->next)
        if (t->id == id)
            return t;
    return NULL;
}

static tunnel_t *find_tunnel(uint32_t id)
{
    for (size_t i = 0; id && i < sizeof tunnels / sizeof *tunnels; i++)
        if (tunnels[i].id == id)
            return &tunnels[i];
    return NULL;
}

/* Adds a transaction; the caller holds the lock. */
static transaction_t *add(int type, int status)
{
    transaction_t *t = calloc(1, sizeof *t);
    t->id = ++last_transaction_id;
    if (!t->id)
        t->id = ++last_transaction_id;
    t->type = type;
    t->status = status;
    if (last)
        last->next = t;
    else
        first = t;
    last = t;
    return t;
}

static void free_request(int type, void *request, uint32_t count)
{
    for (uint32_t i = 0; type == T_CNF_SAVE && request && i < count; i++)
        free(((crud_action_t *)request)[i].row);
    free(request);
}

/* Queues a request for the worker; returns the ELnRet of the start call. */
static int start(int type, const char *remote, const char *local, uint32_t a1, uint32_t a2,
                 uint32_t a3, void *request, intptr_t *transaction_id)
{
    pthread_mutex_lock(&lock);
    if (state == DISCONNECTED) {
        pthread_mutex_unlock(&lock);
        free_request(type, request, a1);
        return LN_RET_ERR;
    }
    transaction_t *t = add(type, CREATED);
    snprintf(t->remote, sizeof t->remote, "%s", remote ? remote : "");
    snprintf(t->local, sizeof t->local, "%s", local ? local : "");
    t->arg1 = a1;
    t->arg2 = a2;
    t->arg3 = a3;
    t->request = request;
    *transaction_id = t->id;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    return LN_RET_OK;
}

static void *list_alloc(uint32_t count, size_t item_size)
{
    list_data_t *list = calloc(1, sizeof *list + count * item_size + 1);
    list->count = count;
    list->items = list + 1;
    return list;
}

static void report(transaction_t *t)
{
    if (on_updated)
        on_updated(t->id, t->data);
}

/* ---- files ---- */

static const char *remote_root(void)
{
    const char *root = getenv("PCLIB_REMOTE_ROOT");
    return root && *root ? root : "/tmp/pclib-remote";
}

static int find_row(table_t *table, uint32_t id);

/* Full local path of a remote path, or NULL (with the error set) for an unknown tunnel or storage. */
static char *remote_path(transaction_t *t, char *out, size_t size, uint32_t tunnel_id)
{
    char peer[16] = "", name[4096];
    const char *colon = strchr(t->remote, ':');
    snprintf(name, sizeof name, "%s", t->remote);
    if (colon && colon > t->remote && strspn(t->remote, "0123456789") == (size_t)(colon - t->remote)) {
        pthread_mutex_lock(&lock);
        table_t *storages = &tables[FS_STORAGE_TABLE];
        int i = find_row(storages, (uint32_t)strtoul(t->remote, NULL, 10));
        if (i >= 0)
            snprintf(name, sizeof name, "%.100s/%.510s/%s", storages->rows[i] + FS_STORAGE_ROOT,
                     storages->rows[i] + FS_STORAGE_PATH, colon + 1);
        pthread_mutex_unlock(&lock);
        if (i < 0) {
            set_error(t, E_FILE_NOT_FOUND, "unknown storage", t->remote);
            return NULL;
        }
    }
    for (char *p = name; *p; p++)
        if (*p == '\\')
            *p = '/';
    if (isalpha((unsigned char)name[0]) && name[1] == ':')
        name[1] = '/';
    if (tunnel_id) {
        pthread_mutex_lock(&lock);
        tunnel_t *tunnel = find_tunnel(tunnel_id);
        if (tunnel)
            snprintf(peer, sizeof peer, "/%u", tunnel->peer_id);
        pthread_mutex_unlock(&lock);
        if (!tunnel) {
            set_error(t, E_UNKNOWN_TUNNEL, "unknown tunnel", NULL);
            return NULL;
        }
    }
    snprintf(out, size, "%s%s/%s", remote_root(), peer, name);
    return out;
}

static void make_parents(char *path)
{
    for (char *p = strchr(path + 1, '/'); p; p = strchr(p + 1, '/')) {
        *p = 0;
        mkdir(path, 0777);
        *p = '/';
    }
}

/* Copies a file, reporting progress on the way; errors name the remote or the local path. */
static int copy_file(transaction_t *t, const char *from, const char *to, int remote_source)
{
    FILE *in = fopen(from, "rb"), *out = NULL;
    char buf[65536];
    size_t n, done = 0;
    struct stat st;
    if (!in || stat(from, &st) || S_ISDIR(st.st_mode)) {
        if (remote_source)
            set_error(t, E_FILE_NOT_FOUND, "file not found", t->remote);
        else
            set_error(t, E_CANNOT_OPEN, "cannot open", t->local);
    } else if (!(out = fopen(to, "wb"))) {
        if (remote_source)
            set_error(t, E_CANNOT_OPEN, "cannot open", t->local);
        else
            set_error(t, E_FILE_NOT_SAVED, "file not saved", t->remote);
    }
    if (!out) {
        if (in)
            fclose(in);
        return -1;
    }
    while ((n = fread(buf, 1, sizeof buf, in)) > 0) {
        fwrite(buf, 1, n, out);
        done += n;
        uint32_t progress = (uint32_t)(done * 100 / (st.st_size ? st.st_size : 1));
        if (progress < 100 && progress != t->progress) {
            t->progress = progress;
            report(t);
        }
    }
    fclose(in);
    if (!fclose(out))
        return 0;
    set_error(t, E_FILE_NOT_SAVED, "file not saved", remote_source ? t->local : t->remote);
    return -1;
}

static uint32_t crc32_update(uint32_t crc, const uint8_t *p, size_t n)
{
    crc = ~crc;
    while (n--) {
        crc ^= *p++;
        for (int k = 0; k < 8; k++)
            crc = crc >> 1 ^ (0xEDB88320u & -(crc & 1));
    }
    return ~crc;
}

static int file_crc32(const char *path, uint32_t *crc)
{
    FILE *f = fopen(path, "rb");
    uint8_t buf[65536];
    size_t n;
    *crc = 0;
    if (!f)
        return -1;
    while ((n = fread(buf, 1, sizeof buf, f)) > 0)
        *crc = crc32_update(*crc, buf, n);
    fclose(f);
    return 0;
}

/* Lists a remote folder into an ELnListData of ELnFileData. */
static int list_folder(transaction_t *t, const char *path)
{
    DIR *d = opendir(path);
    struct dirent *e;
    struct stat st;
    char full[8192];
    uint32_t count = 0;
    if (!d) {
        set_error(t, E_DIR_NOT_FOUND, "folder not found", t->remote);
        return -1;
    }
    while (readdir(d))
        count++;
    rewinddir(d);
    list_data_t *list = list_alloc(count, sizeof(file_data_t));
    file_data_t *items = list->items;
    for (count = 0; (e = readdir(d)) && count < list->count; count++) {
        snprintf(full, sizeof full, "%.7000s/%s", path, e->d_name);
        snprintf(items[count].name, sizeof items[count].name, "%s", e->d_name);
        if (!stat(full, &st)) {
            items[count].attr = (st.st_mode & 0777) | (S_ISDIR(st.st_mode) ? 1u << 9 : 0);
            items[count].size = S_ISDIR(st.st_mode) ? 0 : (uint32_t)st.st_size;
        }
    }
    list->count = count;
    closedir(d);
    t->data = list;
    return 0;
}

static int run_file(transaction_t *t)
{
    char path[8192];
    struct stat st;
    if (!remote_path(t, path, sizeof path, t->arg1))
        return -1;
    switch (t->type) {
    case T_FILE_SEND:
        make_parents(path);
        return copy_file(t, t->local, path, 0);
    case T_FILE_RECV:
        return copy_file(t, path, t->local, 1);
    case T_FILE_LIST:
        return list_folder(t, path);
    case T_FILE_CRC:
        t->data = calloc(1, sizeof(uint32_t));
        if (stat(path, &st) || S_ISDIR(st.st_mode) || file_crc32(path, t->data)) {
            set_error(t, E_FILE_NOT_FOUND, "file not found", t->remote);
            return -1;
        }
        return 0;
    case T_FILE_REMOVE:
        if (!remove(path))
            return 0;
        set_error(t, errno == ENOENT ? E_FILE_NOT_FOUND : E_FILE_REMOVE, strerror(errno), t->remote);
        return -1;
    default: /* T_CREATE_DIR */
        if (!mkdir(path, 0777))
            return 0;
        set_error(t, E_FILE_DIR_NOT_CREATED, strerror(errno), t->remote);
        return -1;
    }
}

/* ---- tunnels ---- */

static int run_tunnel(transaction_t *t)
{
    char path[8192];
    struct stat st;
    int ret = -1;
    pthread_mutex_lock(&lock);
    if (t->type == T_TUNNEL_CLOSE) {
        tunnel_t *tunnel = find_tunnel(t->arg1);
        if (tunnel) {
            tunnel->id = 0;
            ret = 0;
        } else
            set_error(t, E_UNKNOWN_TUNNEL, "unknown tunnel", NULL);
        pthread_mutex_unlock(&lock);
        return ret;
    }
    char peer[16];
    snprintf(peer, sizeof peer, "%u", t->arg2);
    snprintf(path, sizeof path, "%s/%s", remote_root(), peer);
    tunnel_t *free_slot = find_tunnel(0);
    for (size_t i = 0; !free_slot && i < sizeof tunnels / sizeof *tunnels; i++)
        if (!tunnels[i].id)
            free_slot = &tunnels[i];
    if (stat(path, &st) || !S_ISDIR(st.st_mode))
        set_error(t, E_DEVICE_NOT_FOUND, "peer not found", peer);
    else if (!free_slot)
        set_error(t, E_UNKNOWN_TUNNEL, "too many tunnels", NULL);
    else {
        while (!++last_tunnel_id || find_tunnel(last_tunnel_id))
            ;
        free_slot->id = last_tunnel_id;
        free_slot->peer_id = t->arg2;
        t->data = malloc(sizeof(uint16_t));
        *(uint16_t *)t->data = free_slot->id;
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

/* ---- configuration tables ---- */

static int find_row(table_t *table, uint32_t id)
{
    for (uint32_t i = 0; i < table->count; i++)
        if (((row_header_t *)table->rows[i])->id == id)
            return (int)i;
    return -1;
}

static int run_get(transaction_t *t)
{
    int code = t->type == T_CNF_GET_ITEM ? E_CNF_GET_ITEM : E_CNF_GET_LIST, ret = -1;
    pthread_mutex_lock(&lock);
    if (t->arg1 >= TABLES_COUNT)
        set_error(t, code, "unknown table", NULL);
    else if (t->type == T_CNF_GET_ITEM) {
        table_t *table = &tables[t->arg1];
        int i = find_row(table, t->arg2);
        if (i < 0)
            set_error(t, code, "row not found", NULL);
        else {
            t->data = malloc(row_sizes[t->arg1]);
            memcpy(t->data, table->rows[i], row_sizes[t->arg1]);
            ret = 0;
        }
    } else {
        table_t *table = &tables[t->arg1];
        uint32_t offset = t->arg3 < table->count ? t->arg3 : table->count;
        uint32_t count = table->count - offset;
        if ((int32_t)t->arg2 > 0 && t->arg2 < count)
            count = t->arg2;
        list_data_t *list = list_alloc(count, row_sizes[t->arg1]);
        for (uint32_t i = 0; i < count; i++)
            memcpy((uint8_t *)list->items + i * row_sizes[t->arg1], table->rows[offset + i], row_sizes[t->arg1]);
        t->data = list;
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

static void free_tables(table_t *set)
{
    for (size_t i = 0; i < TABLES_COUNT; i++) {
        for (uint32_t r = 0; r < set[i].count; r++)
            free(set[i].rows[r]);
        free(set[i].rows);
    }
}

/* Applies one save action to the tables; returns 0 or sets the result's error. */
static int apply_action(const crud_action_t *a, save_result_t *r, uint32_t *generated, uint32_t *given, uint32_t n)
{
    const row_header_t *row = a->row;
    r->action_type = a->action_type;
    r->table_id = a->table_id;
    if (a->table_id < 0 || (size_t)a->table_id >= TABLES_COUNT || !row || row->struct_len != row_sizes[a->table_id]) {
        snprintf(r->error_str, sizeof r->error_str, "unknown table or row layout");
        return -1;
    }
    table_t *table = &tables[a->table_id];
    uint32_t size = row_sizes[a->table_id];
    int i = find_row(table, row->id);
    if (a->action_type == CRUD_CREATE) {
        uint8_t *copy = malloc(size);
        memcpy(copy, row, size);
        generated[n] = row->id;
        given[n] = r->new_row_id = ((row_header_t *)copy)->id = ++table->last_id;
        table->rows = realloc(table->rows, (table->count + 1) * sizeof *table->rows);
        table->rows[table->count++] = copy;
        return 0;
    }
    if (i < 0 || (a->action_type != CRUD_UPDATE && a->action_type != CRUD_DELETE)) {
        snprintf(r->error_str, sizeof r->error_str, "row %u not found", row->id);
        return -1;
    }
    r->new_row_id = row->id;
    if (a->action_type == CRUD_UPDATE) {
        memcpy(table->rows[i], row, size);
        return 0;
    }
    free(table->rows[i]);
    memmove(&table->rows[i], &table->rows[i + 1], (table->count - i - 1) * sizeof *table->rows);
    table->count--;
    return 0;
}

/*
 * A save runs on a copy of the tables: all its actions stand, or on the first refused one none
 * does; the save still finishes, its results naming the refused action (and "not saved" after
 * it). Ids that the caller generated for rows created earlier in the same save are replaced,
 * in later rows, by the ids the server gave.
 */
static int run_save(transaction_t *t)
{
    crud_action_t *actions = t->request;
    uint32_t n = t->arg1, *generated = calloc(n + 1, sizeof *generated), *given = calloc(n + 1, sizeof *given);
    table_t backup[TABLES_COUNT];
    list_data_t *list = list_alloc(n, sizeof(save_result_t));
    save_result_t *results = list->items;
    int failed = -1;
    pthread_mutex_lock(&lock);
    for (size_t i = 0; i < TABLES_COUNT; i++) {
        backup[i] = tables[i];
        backup[i].rows = malloc((tables[i].count + 1) * sizeof *tables[i].rows);
        for (uint32_t r = 0; r < tables[i].count; r++) {
            backup[i].rows[r] = malloc(row_sizes[i]);
            memcpy(backup[i].rows[r], tables[i].rows[r], row_sizes[i]);
        }
    }
    for (uint32_t a = 0; a < n && failed < 0; a++) {
        if (actions[a].row && (size_t)actions[a].table_id < TABLES_COUNT) {
            uint8_t *row = actions[a].row;
            for (uint32_t off = 4; off + 4 <= row_sizes[actions[a].table_id]; off++)
                for (uint32_t g = 0; g < a; g++)
                    if (generated[g] >= 0x80000000u && !memcmp(row + off, &generated[g], 4))
                        memcpy(row + off, &given[g], 4);
        }
        if (apply_action(&actions[a], &results[a], generated, given, a)) {
            results[a].result = LN_RET_ERR;
            failed = (int)a;
        }
    }
    if (failed >= 0) {
        free_tables(tables);
        memcpy(tables, backup, sizeof tables);
        for (uint32_t a = 0; a < n; a++) {
            results[a].new_row_id = 0;
            if ((int)a > failed) {
                results[a].result = LN_RET_NAVAIL;
                snprintf(results[a].error_str, sizeof results[a].error_str, "not saved");
            }
        }
    } else {
        free_tables(backup);
        transaction_t *notify = add(T_CNF_NOTIFY, FINISHED);
        list_data_t *changes = list_alloc(n, sizeof(notify_result_t));
        notify_result_t *items = changes->items;
        for (uint32_t a = 0; a < n; a++) {
            items[a].action_type = results[a].action_type;
            items[a].table_id = results[a].table_id;
            items[a].row_id = results[a].new_row_id;
        }
        notify->data = changes;
        notify->progress = 100;
        t->arg2 = notify->id; /* listed once the save has finished */
    }
    pthread_mutex_unlock(&lock);
    free(generated);
    free(given);
    t->data = list;
    return 0;
}

/* ---- worker ---- */

/* Drops the link when the host-drop file exists; the caller holds the lock. */
static void poll_host(void)
{
    const char *drop = getenv("PCLIB_HOST_DROP_FILE");
    if (state == DISCONNECTED || !drop || !*drop || unlink(drop))
        return;
    state = DISCONNECTED;
    for (transaction_t *t = first; t; t = t->next)
        if (t->status == CREATED || t->status == RUNNING)
            t->status = CANCELED;
    memset(tunnels, 0, sizeof tunnels);
}

static int run(transaction_t *t)
{
    static const uint8_t version[5] = VERSION_STAND_IN;
    switch (t->type) {
    case T_VERSION:
        t->data = malloc(sizeof version);
        memcpy(t->data, version, sizeof version);
        return 0;
    case T_VERSION2:
        t->data = calloc(1, sizeof(uint16_t));
        *(uint16_t *)t->data = version[0] << 8 | version[1];
        return 0;
    case T_AUTH:
        if (getenv("PCLIB_PASSWORD") && strcmp(getenv("PCLIB_PASSWORD"), t->local) != 0) {
            set_error(t, E_NOT_AUTH, "not authorized", t->remote);
            return -1;
        }
        return 0;
    case T_UPGRADE_FW:
        set_error(t, E_UPGRADE_PKG_NOT_VALID, "upgrade package not valid", NULL);
        return -1;
    case T_CNF_GET_LIST:
    case T_CNF_GET_ITEM:
        return run_get(t);
    case T_CNF_SAVE:
        return run_save(t);
    case T_TUNNEL_OPEN:
    case T_TUNNEL_CLOSE:
        return run_tunnel(t);
    default:
        return run_file(t);
    }
}

static void *work(void *arg)
{
    (void)arg;
    pthread_mutex_lock(&lock);
    while (!worker_quit) {
        poll_host();
        transaction_t *t = first;
        while (t && t->status != CREATED)
            t = t->next;
        if (!t) {
            struct timespec ts;
            clock_gettime(CLOCK_REALTIME, &ts);
            ts.tv_nsec += 100000000L;
            if (ts.tv_nsec >= 1000000000L) {
                ts.tv_sec++;
                ts.tv_nsec -= 1000000000L;
            }
            pthread_cond_timedwait(&wake, &lock, &ts);
            continue;
        }
        t->status = RUNNING;
        pthread_mutex_unlock(&lock);
        int failed = run(t);
        pthread_mutex_lock(&lock);
        if (t->status != RUNNING)
            continue; /* canceled meanwhile */
        t->status = failed ? ERROR : FINISHED;
        t->progress = 100;
        uint32_t notify = t->type == T_CNF_SAVE ? t->arg2 : 0;
        if (notify) {
            server_ids = realloc(server_ids, (server_count + 1) * sizeof *server_ids);
            server_ids[server_count++] = notify;
        }
        pthread_mutex_unlock(&lock);
        report(t);
        if (notify && on_updated)
            on_updated(notify, NULL);
        pthread_mutex_lock(&lock);
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

/* ---- exports: connection ---- */

typedef struct { char *p_logs_dir; uint32_t max_log_files_count, max_log_files_size; } log_cfg_t;
typedef struct { char *p_app_name; } start_info_t;
typedef struct { int32_t type; char *address; uint32_t port; int32_t baud_rate, data_bits, parity,
                 stop_bits, flow_control; } connection_settings_t;

void ln_pclib_stop_communication(void);

void ln_pclib_init(const log_cfg_t *log_cfg, const start_info_t *start_info)
{
    (void)log_cfg;
    (void)start_info;
}

void ln_pclib_exit(void)
{
    ln_pclib_stop_communication();
}

int ln_pclib_start_communication(const connection_settings_t *settings, uint32_t keep_alive_send,
                                 uint32_t keep_alive_timeout, transaction_updated_t updated,
                                 const char *endpoint_name)
{
    (void)keep_alive_send;
    (void)keep_alive_timeout;
    (void)endpoint_name;
    if (!settings || !updated)
        return LN_FALSE;
    ln_pclib_stop_communication();
    mkdir(remote_root(), 0777);
    pthread_mutex_lock(&lock);
    on_updated = updated;
    state = CONNECTED;
    worker_quit = 0;
    worker_running = !pthread_create(&worker, NULL, work, NULL);
    pthread_mutex_unlock(&lock);
    return worker_running ? LN_TRUE : LN_FALSE;
}

void ln_pclib_stop_communication(void)
{
    pthread_mutex_lock(&lock);
    int running = worker_running;
    worker_quit = 1;
    worker_running = 0;
    state = DISCONNECTED;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    if (running)
        pthread_join(worker, NULL);
    pthread_mutex_lock(&lock);
    while (first) {
        transaction_t *t = first;
        first = t->next;
        free(t->data);
        free_request(t->type, t->request, t->arg1);
        free(t);
    }
    last = NULL;
    free(server_ids);
    server_ids = NULL;
    server_count = 0;
    memset(tunnels, 0, sizeof tunnels);
    on_updated = NULL;
    pthread_mutex_unlock(&lock);
}

void ln_pclib_interrupt_connection(void) {}

int ln_pclib_get_state(void)
{
    pthread_mutex_lock(&lock);
    poll_host();
    int s = state;
    pthread_mutex_unlock(&lock);
    return s;
}

/* ---- exports: transaction queries ---- */

#define QUERY(name, type, field, unknown)          \
    type name(uint32_t transaction_id)             \
    {                                              \
        pthread_mutex_lock(&lock);                 \
        transaction_t *t = find(transaction_id);   \
        type value = t ? (type)(field) : (unknown); \
        pthread_mutex_unlock(&lock);               \
        return value;                              \
    }

QUERY(ln_pclib_get_transaction_progress, uint32_t, t->progress, 0)
/* A queued transaction is already sent to the peer: it reads as RUNNING, never CREATED, whose
   reader asks is_completed next and would take a transaction that finished in between as done
   without having read its data. */
QUERY(ln_pclib_get_transaction_status, int, t->status == CREATED ? RUNNING : t->status, NOT_A_TRANSACTION)
QUERY(ln_pclib_get_transaction_type, int, t->type < T_FILE_CRC ? t->type : T_UNKNOWN, T_UNKNOWN)
QUERY(ln_pclib_get_transaction_error_str, const char *, t->error_str, NULL)
QUERY(ln_pclib_get_transaction_error_code, int, t->error_code, 0)
QUERY(ln_pclib_is_completed, int, t->status >= FINISHED ? LN_TRUE : LN_FALSE, LN_FALSE)
QUERY(ln_pclib_get_transaction_data, void *, t->data, NULL)

void ln_pclib_cancel_transaction(uint32_t transaction_id)
{
    pthread_mutex_lock(&lock);
    transaction_t *t = find(transaction_id);
    if (t && (t->status == CREATED || t->status == RUNNING))
        t->status = CANCELED;
    pthread_mutex_unlock(&lock);
}

int ln_pclib_get_server_transactions(uint32_t **data, uint32_t *len)
{
    pthread_mutex_lock(&lock);
    *len = server_count;
    *data = malloc((server_count ? server_count : 1) * sizeof **data);
    if (server_count)
        memcpy(*data, server_ids, server_count * sizeof **data);
    server_count = 0;
    pthread_mutex_unlock(&lock);
    return LN_RET_OK;
}

void ln_pclib_free(void *ptr)
{
    free(ptr);
}

/* ---- exports: transaction starts ---- */

int ln_pclib_version(intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_VERSION, NULL, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_version2(intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_VERSION2, NULL, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_auth_ex(const char *username, const char *password, const char *description, int auth_type,
                     int client_type, intptr_t *transaction_id, uint16_t tunnel_id)
{
    (void)description;
    return start(T_AUTH, username, password, tunnel_id, auth_type, client_type, NULL, transaction_id);
}

int ln_pclib_file_send(const char *remote, const char *local, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_FILE_SEND, remote, local, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_file_recv(const char *remote, const char *local, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_FILE_RECV, remote, local, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_file_list(const char *path, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_FILE_LIST, path, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_file_create_dir(const char *path, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_CREATE_DIR, path, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_file_remove(const char *remote, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_FILE_REMOVE, remote, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_file_crc(const char *remote, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_FILE_CRC, remote, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_upgrade_fw(uint32_t flags, intptr_t *transaction_id, uint16_t tunnel_id)
{
    return start(T_UPGRADE_FW, NULL, NULL, tunnel_id, flags, 0, NULL, transaction_id);
}

int ln_pclib_tunnel_open(int peer_type, uint32_t peer_id, intptr_t *transaction_id)
{
    return start(T_TUNNEL_OPEN, NULL, NULL, 0, peer_id, (uint32_t)peer_type, NULL, transaction_id);
}

int ln_pclib_tunnel_close(uint32_t tunnel_id, intptr_t *transaction_id)
{
    return start(T_TUNNEL_CLOSE, NULL, NULL, tunnel_id, 0, 0, NULL, transaction_id);
}

int ln_pclib_cnf_get_list(int table_id, int limit, int offset, intptr_t *transaction_id)
{
    return start(T_CNF_GET_LIST, NULL, NULL, (uint32_t)table_id, (uint32_t)limit, (uint32_t)(offset < 0 ? 0 : offset), NULL, transaction_id);
}

int ln_pclib_cnf_get_item(int table_id, uint32_t item_id, intptr_t *transaction_id)
{
    return start(T_CNF_GET_ITEM, NULL, NULL, (uint32_t)table_id, item_id, 0, NULL, transaction_id);
}

/* The caller frees its actions when this returns, so they are copied with their rows. */
int ln_pclib_cnf_save(crud_action_t **data, uint32_t len, intptr_t *transaction_id)
{
    if (!data && len)
        return LN_RET_INVAL;
    crud_action_t *copy = calloc(len + 1, sizeof *copy);
    for (uint32_t i = 0; i < len; i++) {
        copy[i] = *data[i];
        if (data[i]->row) {
            uint32_t size = ((row_header_t *)data[i]->row)->struct_len;
            copy[i].row = malloc(size);
            memcpy(copy[i].row, data[i]->row, size);
        }
    }
    return start(T_CNF_SAVE, NULL, NULL, len, 0, 0, copy, transaction_id);
}

/* ---- exports: local services ---- */

void ln_pclib_usb_enumerator_init(void) {}

void ln_pclib_usb_enumerator_free(void) {}

int ln_pclib_usb_enumerator_enumerate(void **devices, int *count)
{
    *devices = NULL;
    *count = 0;
    return LN_FALSE;
}

/* ---- exports: the unit's log ---- */

typedef struct { uint32_t time; int32_t level; uint32_t group_id; char *msg; } log_msg_t; /* ELnLogMsg */

/* The unit keeps its log in a file only: the in-memory log is empty. */
int ln_pclib_get_log_in_mem(void **data, uint32_t *len)
{
    *data = NULL;
    *len = 0;
    return LN_RET_OK;
}

/* Copies the unit's log file to the local file loc. */
int ln_pclib_download_log(const char *loc)
{
    char from[4096], buf[65536];
    size_t n;
    if (ln_pclib_get_state() != CONNECTED)
        return LN_RET_ERR;
    snprintf(from, sizeof from, "%s/log/ln_log.log", remote_root());
    FILE *in = fopen(from, "rb");
    if (!in)
        return LN_RET_NAVAIL;
    FILE *out = loc ? fopen(loc, "wb") : NULL;
    int ok = out != NULL;
    while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0)
        ok = fwrite(buf, 1, n, out) == n;
    fclose(in);
    if (out && fclose(out))
        ok = 0;
    return ok ? LN_RET_OK : LN_RET_ERR;
}

void ln_pclib_free_log(void *data, uint32_t len)
{
    for (uint32_t i = 0; data && i < len; i++)
        free(((log_msg_t *)data)[i].msg);
    free(data);
}

/* Reads a log file into an array of records; a line that is neither a record nor blank fails it. */
int ln_pclib_decode_log_from_file(const char *ini_file_name, const char *loc, void **data, uint32_t *len)
{
    FILE *f = loc ? fopen(loc, "r") : NULL;
    char *line = NULL;
    size_t cap = 0;
    log_msg_t *msgs = NULL, m;
    int at, ok = f != NULL;
    (void)ini_file_name;
    *len = 0;
    while (ok && getline(&line, &cap, f) != -1) {
        line[strcspn(line, "\r\n")] = 0;
        if (sscanf(line, "%u %d %u %n", &m.time, &m.level, &m.group_id, &at) < 3) {
            ok = !line[strspn(line, " \t")];
            continue;
        }
        m.msg = strdup(line + at);
        msgs = realloc(msgs, (*len + 1) * sizeof *msgs);
        msgs[(*len)++] = m;
    }
    free(line);
    if (f)
        fclose(f);
    if (!ok) {
        ln_pclib_free_log(msgs, *len);
        msgs = NULL;
        *len = 0;
    }
    *data = msgs;
    return ok ? LN_RET_OK : LN_RET_ERR;
}

/* The group names of the format-string file, one a line; no message formats are given. */
int ln_pclib_get_fmtstr_data(const char *file_name, void **groups, void **msgs_types, void **msgs,
                             int *groups_max, int *msgs_max)
{
    FILE *f = file_name ? fopen(file_name, "r") : NULL;
    char *line = NULL, **names = malloc(sizeof *names);
    size_t cap = 0;
    *groups = *msgs_types = *msgs = NULL;
    *groups_max = *msgs_max = 0;
    if (!f) {
        free(names);
        return LN_RET_ERR;
    }
    while (getline(&line, &cap, f) != -1) {
        line[strcspn(line, "\r\n")] = 0;
        names = realloc(names, (*groups_max + 1) * sizeof *names);
        names[(*groups_max)++] = strdup(line);
    }
    free(line);
    fclose(f);
    *groups = names;
    return LN_RET_OK;
}

void ln_pclib_free_fmtstr_data(void *groups, void *msgs_types, void *msgs, int groups_max, int msgs_max)
{
    (void)msgs_max;
    for (int i = 0; groups && i < groups_max; i++)
        free(((char **)groups)[i]);
    free(groups);
    free(msgs_types);
    free(msgs);
}

/* The signature of a signed (licence) file is never accepted. */
int ln_pclib_is_valid_signed_file(const char *path)
{
    (void)path;
    return LN_FALSE;
}

int ln_pclib_calc_crc32(const char *path, intptr_t *crc)
{
    uint32_t value;
    int failed = !path || file_crc32(path, &value);
    *crc = failed ? 0 : (intptr_t)(int32_t)value;
    return failed ? LN_RET_ERR : LN_RET_OK;
}

/* SHA-256 (FIPS 180-4) */
static void sha256(const uint8_t *msg, size_t len, uint8_t out[32])
{
    static const uint32_t k[64] = {
        0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5,
        0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174,
        0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da,
        0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967,
        0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85,
        0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070,
        0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3,
        0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2};
    uint32_t h[8] = {0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19};
    size_t total = (len + 9 + 63) / 64 * 64;
    uint8_t *buf = calloc(total, 1);
    memcpy(buf, msg, len);
    buf[len] = 0x80;
    for (int i = 0; i < 8; i++)
        buf[total - 1 - i] = (uint8_t)((uint64_t)len * 8 >> (8 * i));
#define ROR(x, n) ((x) >> (n) | (x) << (32 - (n)))
    for (size_t block = 0; block < total; block += 64) {
        uint32_t w[64], v[8];
        for (int i = 0; i < 16; i++)
            w[i] = (uint32_t)buf[block + 4 * i] << 24 | buf[block + 4 * i + 1] << 16 | buf[block + 4 * i + 2] << 8 | buf[block + 4 * i + 3];
        for (int i = 16; i < 64; i++)
            w[i] = w[i - 16] + (ROR(w[i - 15], 7) ^ ROR(w[i - 15], 18) ^ w[i - 15] >> 3) + w[i - 7] +
                   (ROR(w[i - 2], 17) ^ ROR(w[i - 2], 19) ^ w[i - 2] >> 10);
        memcpy(v, h, sizeof v);
        for (int i = 0; i < 64; i++) {
            uint32_t t1 = v[7] + (ROR(v[4], 6) ^ ROR(v[4], 11) ^ ROR(v[4], 25)) + ((v[4] & v[5]) ^ (~v[4] & v[6])) + k[i] + w[i];
            uint32_t t2 = (ROR(v[0], 2) ^ ROR(v[0], 13) ^ ROR(v[0], 22)) + ((v[0] & v[1]) ^ (v[0] & v[2]) ^ (v[1] & v[2]));
            memmove(v + 1, v, 7 * sizeof *v);
            v[4] += t1;
            v[0] = t1 + t2;
        }
        for (int i = 0; i < 8; i++)
            h[i] += v[i];
    }
    free(buf);
    for (int i = 0; i < 32; i++)
        out[i] = (uint8_t)(h[i / 4] >> (24 - 8 * (i % 4)));
}

/* Writes the 64 hex digits of the SHA-256 of str, and a zero, into the caller's 65-byte buffer. */
void ln_pclib_compute_hash(const char *str, char **hash, int max_len)
{
    uint8_t digest[32];
    (void)max_len;
    if (!hash || !*hash)
        return;
    sha256((const uint8_t *)(str ? str : ""), str ? strlen(str) : 0, digest);
    for (int i = 0; i < 32; i++)
        sprintf(*hash + 2 * i, "%02x", digest[i]);
}
