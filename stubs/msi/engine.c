/*
 * The installer engine of the msi.dll stand-in: sessions over an open package (properties,
 * directories resolved to target paths, feature and component states, install level,
 * conditions on properties), component costs from the File table, the UI and log settings,
 * install and remove, and the products installed, kept in the state folder that the
 * environment variable MSISTUB_STATE names (default: msistub-state in the temp folder).
 * It installs no files: an install sends the installer's messages and records the product.
 */
#include "msistub.h"
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_ABSENT 2
#define INSTALLSTATE_LOCAL 3
#define MSG_INFO 0x04000000u
#define MSG_ACTIONSTART 0x08000000u
#define MSG_ACTIONDATA 0x09000000u
#define MSG_PROGRESS 0x0A000000u
#define IDCANCEL 2

typedef int (*ui_handler)(void *context, uint32_t type, const char *message);

typedef struct {
    LibmsiDatabase *db;
    GHashTable *props;     /* property -> value */
    GHashTable *dirs;      /* Directory -> { Directory_Parent, DefaultDir } */
    GHashTable *features;  /* Feature -> { Level, requested state } */
    int level;
    GKeyFile *installed;   /* the record of this product, when it is installed */
} Session;

static GMutex engine_lock;
static int ui_level = 1;
static ui_handler handler;
static uint32_t handler_filter;
static void *handler_context;
static char *log_path;
static uint32_t log_mode;
static int log_append;
static FILE *log_file;
static LibmsiRecord *last_error;

/* ---- helpers ---- */

static GPtrArray *query(LibmsiDatabase *db, const char *sql, const char *param)
{
    GPtrArray *rows = g_ptr_array_new_with_free_func(g_object_unref);
    LibmsiQuery *q = libmsi_query_new(db, sql, NULL);
    LibmsiRecord *p = NULL;
    if (param) { p = libmsi_record_new(1); libmsi_record_set_string(p, 1, param); }
    if (q && libmsi_query_execute(q, p, NULL)) {
        LibmsiRecord *r;
        while ((r = libmsi_query_fetch(q, NULL))) g_ptr_array_add(rows, r);
        libmsi_query_close(q, NULL);
    }
    if (p) g_object_unref(p);
    if (q) g_object_unref(q);
    return rows;
}

static char *field(GPtrArray *rows, guint i, guint f)
{
    return libmsi_record_get_string(rows->pdata[i], f);
}

void set_last_error(uint32_t code, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    char *text = g_strdup_vprintf(format, args);
    va_end(args);
    LibmsiRecord *rec = libmsi_record_new(2);
    libmsi_record_set_string(rec, 0, "Error [1]: [2]");
    libmsi_record_set_int(rec, 1, code);
    libmsi_record_set_string(rec, 2, text);
    g_free(text);
    g_mutex_lock(&engine_lock);
    if (last_error) g_object_unref(last_error);
    last_error = rec;
    g_mutex_unlock(&engine_lock);
}

intptr_t MsiGetLastErrorRecord(void)
{
    g_mutex_lock(&engine_lock);
    LibmsiRecord *rec = last_error;
    last_error = NULL;
    g_mutex_unlock(&engine_lock);
    return rec ? new_handle(RECORD, rec) : 0;
}

static char *state_folder(void)
{
    const char *dir = g_getenv("MSISTUB_STATE");
    char *folder = dir && *dir ? g_strdup(dir) : g_build_filename(g_get_tmp_dir(), "msistub-state", NULL);
    g_mkdir_with_parents(folder, 0755);
    return folder;
}

static char *record_path(const char *product)
{
    char *folder = state_folder(), *name = g_strconcat(product, ".ini", NULL);
    char *path = g_build_filename(folder, name, NULL);
    g_free(folder);
    g_free(name);
    return path;
}

static GKeyFile *load_product(const char *product)
{
    if (!product || !*product || strchr(product, '/')) return NULL;
    char *path = record_path(product);
    GKeyFile *record = g_key_file_new();
    if (!g_key_file_load_from_file(record, path, G_KEY_FILE_NONE, NULL)) { g_key_file_free(record); record = NULL; }
    g_free(path);
    return record;
}

/* Sort order of two product codes, given pointers to the array's elements. */
static int by_code(gconstpointer a, gconstpointer b)
{
    return g_strcmp0(*(char *const *)a, *(char *const *)b);
}

/* The product codes recorded in the state folder, sorted. */
static GPtrArray *products(void)
{
    GPtrArray *list = g_ptr_array_new_with_free_func(g_free);
    char *folder = state_folder();
    GDir *dir = g_dir_open(folder, 0, NULL);
    const char *name;
    while (dir && (name = g_dir_read_name(dir)))
        if (g_str_has_suffix(name, ".ini")) g_ptr_array_add(list, g_strndup(name, strlen(name) - 4));
    if (dir) g_dir_close(dir);
    g_free(folder);
    g_ptr_array_sort(list, by_code);
    return list;
}

static int in_list(GKeyFile *record, const char *key, const char *name)
{
    char **list = record ? g_key_file_get_string_list(record, "Product", key, NULL, NULL) : NULL;
    int found = list && g_strv_contains((const char *const *)list, name);
    g_strfreev(list);
    return found;
}

/* The mount point of the disk that holds path, or would hold it. */
static char *disk_of(const char *path)
{
    char *p = g_strdup(path), *real;
    struct stat st, up;
    while (stat(p, &st) != 0 && strcmp(p, "/") != 0) { char *d = g_path_get_dirname(p); g_free(p); p = d; }
    real = realpath(p, NULL);
    g_free(p);
    if (!real) return g_strdup("/");
    stat(real, &st);
    while (strcmp(real, "/") != 0) {
        char *parent = g_path_get_dirname(real);
        if (stat(parent, &up) != 0 || up.st_dev != st.st_dev) { g_free(parent); break; }
        free(real);
        real = strdup(parent);
        g_free(parent);
    }
    char *disk = g_strdup(real);
    free(real);
    return disk;
}

/* ---- sessions ---- */

static const char *prop(Session *s, const char *name)
{
    const char *value = g_hash_table_lookup(s->props, name);
    return value ? value : "";
}

static void set_prop(Session *s, const char *name, const char *value)
{
    if (value && *value) g_hash_table_insert(s->props, g_strdup(name), g_strdup(value));
    else g_hash_table_remove(s->props, name);
}

static Session *session_new(LibmsiDatabase *db)
{
    Session *s = g_new0(Session, 1);
    s->db = g_object_ref(db);
    s->props = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, g_free);
    s->dirs = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, (GDestroyNotify)g_strfreev);
    s->features = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, g_free);
    s->level = 1;
    GPtrArray *rows = query(db, "SELECT `Property`, `Value` FROM `Property`", NULL);
    for (guint i = 0; i < rows->len; i++)
        g_hash_table_insert(s->props, field(rows, i, 1), field(rows, i, 2));
    g_ptr_array_unref(rows);
    rows = query(db, "SELECT `Directory`, `Directory_Parent`, `DefaultDir` FROM `Directory`", NULL);
    for (guint i = 0; i < rows->len; i++) {
        char **entry = g_new0(char *, 3);
        entry[0] = field(rows, i, 2);
        entry[1] = field(rows, i, 3);
        g_hash_table_insert(s->dirs, field(rows, i, 1), entry);
    }
    g_ptr_array_unref(rows);
    rows = query(db, "SELECT `Feature`, `Level` FROM `Feature`", NULL);
    for (guint i = 0; i < rows->len; i++) {
        int *f = g_new(int, 2);
        f[0] = libmsi_record_get_int(rows->pdata[i], 2);
        f[1] = INSTALLSTATE_UNKNOWN;
        g_hash_table_insert(s->features, field(rows, i, 1), f);
    }
    g_ptr_array_unref(rows);
    s->installed = load_product(prop(s, "ProductCode"));
    if (s->installed) set_prop(s, "Installed", "1");
    return s;
}

void session_free(void *session)
{
    Session *s = session;
    g_object_unref(s->db);
    g_hash_table_unref(s->props);
    g_hash_table_unref(s->dirs);
    g_hash_table_unref(s->features);
    if (s->installed) g_key_file_free(s->installed);
    g_free(s);
}

static char *with_slash(const char *path)
{
    char *p = g_strdelimit(g_strdup(path), "\\", '/');
    if (g_str_has_suffix(p, "/")) return p;
    char *q = g_strconcat(p, "/", NULL);
    g_free(p);
    return q;
}

/* The target path of a directory of the Directory table, ending in '/'; NULL for another name. */
static char *target_path(Session *s, const char *dir, int depth)
{
    char **entry = g_hash_table_lookup(s->dirs, dir);
    if (!entry || depth > 32) return NULL;
    if (*prop(s, dir)) return with_slash(prop(s, dir));
    if (!entry[0] || !*entry[0] || !strcmp(entry[0], dir))
        return with_slash(*prop(s, "ROOTDRIVE") ? prop(s, "ROOTDRIVE") : "/");
    char *parent = target_path(s, entry[0], depth + 1);
    char *name = g_strdup(entry[1] ? entry[1] : "."), *colon = strchr(name, ':'), *bar;
    if (colon) *colon = 0;
    if ((bar = strchr(name, '|'))) memmove(name, bar + 1, strlen(bar));
    char *path = !parent ? NULL : strcmp(name, ".") ? g_strconcat(parent, name, "/", NULL) : g_strdup(parent);
    g_free(parent);
    g_free(name);
    return path;
}

static int feature_installed(Session *s, const char *feature)
{
    return in_list(s->installed, "Features", feature);
}

/* The state a feature ends in: its requested state, else installed or within the level. */
static int feature_target(Session *s, const char *feature)
{
    int *f = g_hash_table_lookup(s->features, feature);
    if (!f) return INSTALLSTATE_ABSENT;
    if (f[1] != INSTALLSTATE_UNKNOWN) return f[1];
    return feature_installed(s, feature) || (f[0] > 0 && f[0] <= s->level) ? INSTALLSTATE_LOCAL : INSTALLSTATE_ABSENT;
}

/* ---- conditions: NOT, AND, OR, parentheses, = <> < > <= >=, properties, strings, integers ---- */

typedef struct { const char *p; int error; Session *s; } Parser;

static void skip(Parser *c) { while (*c->p == ' ' || *c->p == '\t') c->p++; }

static int keyword(Parser *c, const char *word)
{
    size_t n = strlen(word);
    skip(c);
    if (g_ascii_strncasecmp(c->p, word, n) || g_ascii_isalnum(c->p[n]) || c->p[n] == '_') return 0;
    c->p += n;
    return 1;
}

static char *value(Parser *c)
{
    skip(c);
    const char *start = c->p;
    if (*c->p == '"') {
        const char *end = strchr(c->p + 1, '"');
        if (!end) { c->error = 1; return g_strdup(""); }
        c->p = end + 1;
        return g_strndup(start + 1, end - start - 1);
    }
    if (*c->p == '-' || g_ascii_isdigit(*c->p)) {
        c->p++;
        while (g_ascii_isdigit(*c->p)) c->p++;
        return g_strndup(start, c->p - start);
    }
    while (g_ascii_isalnum(*c->p) || *c->p == '_' || *c->p == '.') c->p++;
    if (c->p == start) { c->error = 1; return g_strdup(""); }
    char *name = g_strndup(start, c->p - start);
    char *result = g_strdup(prop(c->s, name));
    g_free(name);
    return result;
}

static int integer(const char *text, long *n)
{
    char *end;
    *n = strtol(text, &end, 10);
    return *text && !*end;
}

static int expr(Parser *c);

static int factor(Parser *c)
{
    if (keyword(c, "NOT")) return !factor(c);
    skip(c);
    if (*c->p == '(') {
        c->p++;
        int r = expr(c);
        skip(c);
        if (*c->p == ')') c->p++; else c->error = 1;
        return r;
    }
    char *left = value(c);
    static const char *ops[] = { "<=", ">=", "<>", "=", "<", ">" };
    int op = -1;
    skip(c);
    for (int i = 0; i < 6 && op < 0; i++)
        if (!strncmp(c->p, ops[i], strlen(ops[i]))) { op = i; c->p += strlen(ops[i]); }
    if (op < 0) { int r = *left && strcmp(left, "0"); g_free(left); return r; }
    char *right = value(c);
    long a, b;
    int cmp = integer(left, &a) && integer(right, &b) ? (a > b) - (a < b) : strcmp(left, right);
    g_free(left);
    g_free(right);
    switch (op) {
    case 0: return cmp <= 0;
    case 1: return cmp >= 0;
    case 2: return cmp != 0;
    case 3: return cmp == 0;
    case 4: return cmp < 0;
    default: return cmp > 0;
    }
}

static int term(Parser *c)
{
    int r = factor(c);
    while (keyword(c, "AND")) r = factor(c) && r;
    return r;
}

static int expr(Parser *c)
{
    int r = term(c);
    while (keyword(c, "OR")) r = term(c) || r;
    return r;
}

static int evaluate(Session *s, const char *condition)
{
    Parser c = { condition, 0, s };
    skip(&c);
    if (!*c.p) return 2;
    int r = expr(&c);
    skip(&c);
    return c.error || *c.p ? 3 : r;
}

/* ---- the session calls ---- */

uint32_t MsiOpenPackageEx(const wchar *package, uint32_t options, intptr_t *install)
{
    char *path = utf8(package);
    LibmsiDatabase *db = NULL;
    *install = 0;
    if (path && path[0] == '#') {
        db = object_of(atol(path + 1), DATABASE);
        if (db) g_object_ref(db);
    } else if (path) {
        db = libmsi_database_new(path, LIBMSI_DB_FLAGS_READONLY, NULL, NULL);
    }
    if (!db) {
        set_last_error(ERROR_INSTALL_PACKAGE_OPEN_FAILED, "MsiOpenPackageEx: cannot open '%s'", path ? path : "");
        g_free(path);
        return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
    }
    g_free(path);
    *install = new_handle(SESSION, session_new(db));
    g_object_unref(db);
    return *install ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiDoAction(intptr_t install, const wchar *action)
{
    static const char *known[] = { "CostInitialize", "FileCost", "CostFinalize", "InstallValidate", NULL };
    if (!object_of(install, SESSION)) return ERROR_INVALID_HANDLE;
    char *name = utf8(action);
    int found = name && g_strv_contains(known, name);
    g_free(name);
    return found ? ERROR_SUCCESS : ERROR_FUNCTION_NOT_CALLED;
}

uint32_t MsiSetProperty(intptr_t install, const wchar *name, const wchar *value)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    char *n = utf8(name), *v = utf8(value);
    if (n && *n) set_prop(s, n, v);
    g_free(v);
    g_free(n);
    return ERROR_SUCCESS;
}

uint32_t MsiGetProperty(intptr_t install, const wchar *name, wchar *buffer, uint32_t *size)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    char *n = utf8(name), *path = n ? target_path(s, n, 0) : NULL;
    uint32_t result = copy_out(path ? path : n ? prop(s, n) : "", buffer, size);
    g_free(path);
    g_free(n);
    return result;
}

uint32_t MsiSetTargetPath(intptr_t install, const wchar *folder, const wchar *path)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    char *f = utf8(folder), *p = utf8(path);
    uint32_t result = ERROR_DIRECTORY;
    if (f && p && *p && g_hash_table_contains(s->dirs, f)) {
        char *normal = with_slash(p);
        set_prop(s, f, normal);
        g_free(normal);
        result = ERROR_SUCCESS;
    }
    g_free(f);
    g_free(p);
    return result;
}

uint32_t MsiSetInstallLevel(intptr_t install, int level)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    s->level = level;
    return ERROR_SUCCESS;
}

uint32_t MsiGetFeatureState(intptr_t install, const wchar *feature, int *installed, int *action)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    char *name = utf8(feature);
    int *f = name ? g_hash_table_lookup(s->features, name) : NULL;
    if (f) {
        *installed = feature_installed(s, name) ? INSTALLSTATE_LOCAL : INSTALLSTATE_ABSENT;
        *action = feature_target(s, name) == *installed ? INSTALLSTATE_UNKNOWN : feature_target(s, name);
    }
    g_free(name);
    return f ? ERROR_SUCCESS : ERROR_UNKNOWN_FEATURE;
}

uint32_t MsiSetFeatureState(intptr_t install, const wchar *feature, int state)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    char *name = utf8(feature);
    int *f = name ? g_hash_table_lookup(s->features, name) : NULL;
    if (f) f[1] = state;
    g_free(name);
    return f ? ERROR_SUCCESS : ERROR_UNKNOWN_FEATURE;
}

int MsiEvaluateCondition(intptr_t install, const wchar *condition)
{
    Session *s = object_of(install, SESSION);
    if (!s) return 3;
    char *text = utf8(condition);
    int result = evaluate(s, text ? text : "");
    g_free(text);
    return result;
}

/* Costs of a component in 512-byte units on the disk of its directory: its files when it is to
 * be installed and is not yet, their negative when it is to be removed and is installed. */
uint32_t MsiEnumComponentCosts(intptr_t install, const wchar *component, uint32_t index, int state,
                               wchar *drive, uint32_t *size, int *cost, int *temp)
{
    Session *s = object_of(install, SESSION);
    if (!s) return ERROR_INVALID_HANDLE;
    char *name = utf8(component);
    if (!name || !*name || index > 0) { g_free(name); return ERROR_NO_MORE_ITEMS; }
    GPtrArray *rows = query(s->db, "SELECT `Directory_` FROM `Component` WHERE `Component` = ?", name);
    if (rows->len == 0) { g_ptr_array_unref(rows); g_free(name); return ERROR_UNKNOWN_COMPONENT; }
    char *dir = field(rows, 0, 1), *path = target_path(s, dir, 0);
    g_ptr_array_unref(rows);
    rows = query(s->db, "SELECT `FileSize` FROM `File` WHERE `Component_` = ?", name);
    int units = 0, installed = in_list(s->installed, "Components", name);
    for (guint i = 0; i < rows->len; i++) units += (libmsi_record_get_int(rows->pdata[i], 1) + 511) / 512;
    g_ptr_array_unref(rows);
    *cost = state == INSTALLSTATE_LOCAL && !installed ? units : state == INSTALLSTATE_ABSENT && installed ? -units : 0;
    *temp = 0;
    char *disk = disk_of(path ? path : "/");
    uint32_t result = copy_out(disk, drive, size);
    g_free(disk);
    g_free(path);
    g_free(dir);
    g_free(name);
    return result;
}

/* ---- UI, log, install ---- */

int MsiSetInternalUI(int level, void **window)
{
    int previous = ui_level;
    if (level != 0) ui_level = level;
    return previous;
}

ui_handler MsiSetExternalUI(ui_handler function, uint32_t filter, void *context)
{
    ui_handler previous = handler;
    handler = function;
    handler_filter = filter;
    handler_context = context;
    return previous;
}

uint32_t MsiEnableLog(uint32_t mode, const wchar *path, uint32_t attributes)
{
    g_free(log_path);
    log_path = utf8(path);
    if (log_path && !*log_path) { g_free(log_path); log_path = NULL; }
    log_mode = mode;
    log_append = attributes & 1;
    return ERROR_SUCCESS;
}

/* Logs a message and hands it to the external UI handler; returns the handler's answer. */
static int send(uint32_t type, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    char *text = g_strdup_vprintf(format, args);
    va_end(args);
    uint32_t bit = 1u << (type >> 24);
    if (log_file && (log_mode & bit)) fprintf(log_file, "%s\n", text);
    int answer = handler && (handler_filter & bit) ? handler(handler_context, type, text) : 0;
    g_free(text);
    if (type == MSG_ACTIONSTART || type == MSG_PROGRESS) g_usleep(20000);
    return answer;
}

static int action(const char *name)
{
    char stamp[16];
    time_t now = time(NULL);
    strftime(stamp, sizeof stamp, "%H:%M:%S", localtime(&now));
    return send(MSG_ACTIONSTART, "Action %s: %s.", stamp, name) == IDCANCEL;
}

static void add_info(GKeyFile *record, Session *s, const char *key, const char *value)
{
    g_key_file_set_string(record, "Info", key, value ? value : "");
}

/* Writes the record of the installed product: its codes, features, components and the
 * values MsiGetProductInfo answers with. */
static void record_product(Session *s, const char *package, GPtrArray *features, GPtrArray *components)
{
    GKeyFile *record = g_key_file_new();
    const char *version = prop(s, "ProductVersion");
    char **parts = g_strsplit(version, ".", 3), date[16], *location, *source = g_path_get_dirname(package);
    time_t now = time(NULL);
    strftime(date, sizeof date, "%Y%m%d", localtime(&now));
    location = *prop(s, "ARPINSTALLLOCATION") ? g_strdup(prop(s, "ARPINSTALLLOCATION")) : target_path(s, "INSTALLDIR", 0);
    if (!location) location = target_path(s, "TARGETDIR", 0);
    g_key_file_set_string(record, "Product", "UpgradeCode", prop(s, "UpgradeCode"));
    g_key_file_set_string_list(record, "Product", "Features", (const char *const *)features->pdata, features->len);
    g_key_file_set_string_list(record, "Product", "Components", (const char *const *)components->pdata, components->len);
    add_info(record, s, "InstalledProductName", prop(s, "ProductName"));
    add_info(record, s, "VersionString", version);
    add_info(record, s, "VersionMajor", parts[0]);
    add_info(record, s, "VersionMinor", parts[0] ? parts[1] : NULL);
    add_info(record, s, "Publisher", prop(s, "Manufacturer"));
    add_info(record, s, "HelpLink", prop(s, "ARPHELPLINK"));
    add_info(record, s, "HelpTelephone", prop(s, "ARPHELPTELEPHONE"));
    add_info(record, s, "URLInfoAbout", prop(s, "ARPURLINFOABOUT"));
    add_info(record, s, "URLUpdateInfo", prop(s, "ARPURLUPDATEINFO"));
    add_info(record, s, "ProductID", prop(s, "ProductID"));
    add_info(record, s, "RegCompany", prop(s, "COMPANYNAME"));
    add_info(record, s, "RegOwner", prop(s, "USERNAME"));
    add_info(record, s, "InstallLocation", location);
    add_info(record, s, "InstallSource", source);
    add_info(record, s, "InstallDate", date);
    add_info(record, s, "LocalPackage", package);
    char *path = record_path(prop(s, "ProductCode"));
    g_key_file_save_to_file(record, path, NULL);
    g_free(path);
    g_key_file_free(record);
    g_strfreev(parts);
    g_free(location);
    g_free(source);
}

/* Runs the install or removal script: action starts, progress over the files' bytes, action
 * data per file. A Cancel answer rolls back; the product is recorded or forgotten at the end. */
static uint32_t run(Session *s, const char *package, int removing)
{
    static const char *before[] = { "CostInitialize", "FileCost", "CostFinalize", "InstallValidate", "InstallInitialize", "ProcessComponents", NULL };
    static const char *after[] = { "RegisterProduct", "PublishFeatures", "PublishProduct", "InstallFinalize", NULL };
    GPtrArray *features = g_ptr_array_new_with_free_func(g_free), *components = g_ptr_array_new_with_free_func(g_free);
    GHashTableIter it;
    gpointer key;
    g_hash_table_iter_init(&it, s->features);
    while (g_hash_table_iter_next(&it, &key, NULL))
        if (!removing && feature_target(s, key) == INSTALLSTATE_LOCAL) g_ptr_array_add(features, g_strdup(key));
    GPtrArray *rows = query(s->db, "SELECT `FeatureComponents`.`Feature_`, `Component`.`Component`, `Component`.`Condition` "
                                   "FROM `FeatureComponents`, `Component` WHERE `FeatureComponents`.`Component_` = `Component`.`Component`", NULL);
    for (guint i = 0; i < rows->len; i++) {
        char *feature = field(rows, i, 1), *component = field(rows, i, 2), *condition = field(rows, i, 3);
        int wanted = removing ? in_list(s->installed, "Components", component)
                              : g_ptr_array_find_with_equal_func(features, feature, g_str_equal, NULL) && evaluate(s, condition ? condition : "") != 0;
        if (wanted && !g_ptr_array_find_with_equal_func(components, component, g_str_equal, NULL)) g_ptr_array_add(components, component);
        else g_free(component);
        g_free(feature);
        g_free(condition);
    }
    g_ptr_array_unref(rows);
    g_ptr_array_add(features, NULL);
    g_ptr_array_set_size(features, features->len - 1);
    rows = query(s->db, "SELECT `FileName`, `FileSize`, `Component_`, `Directory_` FROM `File`, `Component` WHERE `File`.`Component_` = `Component`.`Component`", NULL);
    long total = 0;
    for (guint i = 0; i < rows->len; i++) {
        char *component = field(rows, i, 3);
        if (g_ptr_array_find_with_equal_func(components, component, g_str_equal, NULL)) total += libmsi_record_get_int(rows->pdata[i], 2);
        g_free(component);
    }
    if (total == 0) total = 1;
    int cancelled = 0;
    for (int i = 0; before[i] && !cancelled; i++) {
        cancelled = action(before[i]);
        if (!strcmp(before[i], "InstallInitialize") && !cancelled)
            cancelled = send(MSG_PROGRESS, "1: 0 2: %ld 3: 0 4: 1", total) == IDCANCEL;
    }
    if (!cancelled) cancelled = action(removing ? "RemoveFiles" : "InstallFiles");
    if (!cancelled) cancelled = send(MSG_PROGRESS, "1: 1 2: 0 3: 0") == IDCANCEL;
    for (guint i = 0; i < rows->len && !cancelled; i++) {
        char *component = field(rows, i, 3), *name = field(rows, i, 1), *dir = field(rows, i, 4), *path = target_path(s, dir, 0);
        if (g_ptr_array_find_with_equal_func(components, component, g_str_equal, NULL)) {
            char *bar = strchr(name, '|');
            int bytes = libmsi_record_get_int(rows->pdata[i], 2);
            send(MSG_ACTIONDATA, "File: %s, Directory: %s, Size: %d", bar ? bar + 1 : name, path ? path : "", bytes);
            cancelled = send(MSG_PROGRESS, "1: 2 2: %d", bytes) == IDCANCEL;
        }
        g_free(component); g_free(name); g_free(dir); g_free(path);
    }
    g_ptr_array_unref(rows);
    for (int i = 0; after[i] && !cancelled; i++) cancelled = action(after[i]);
    if (cancelled) {
        action("Rollback");
        send(MSG_INFO, "Installation cancelled by the user; rolled back.");
    } else if (removing) {
        char *path = record_path(prop(s, "ProductCode"));
        remove(path);
        g_free(path);
    } else {
        g_ptr_array_add(components, NULL);
        g_ptr_array_set_size(components, components->len - 1);
        record_product(s, package, features, components);
    }
    g_ptr_array_unref(features);
    g_ptr_array_unref(components);
    return cancelled ? ERROR_INSTALL_USEREXIT : ERROR_SUCCESS;
}

uint32_t MsiInstallProduct(const wchar *package, const wchar *command)
{
    char *path = utf8(package), *cmd = utf8(command), **argv = NULL;
    LibmsiDatabase *db = path ? libmsi_database_new(path, LIBMSI_DB_FLAGS_READONLY, NULL, NULL) : NULL;
    if (!db) {
        set_last_error(ERROR_INSTALL_PACKAGE_OPEN_FAILED, "MsiInstallProduct: cannot open '%s'", path ? path : "");
        g_free(path);
        g_free(cmd);
        return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
    }
    Session *s = session_new(db);
    g_object_unref(db);
    if (cmd && g_shell_parse_argv(cmd, NULL, &argv, NULL))
        for (int i = 0; argv[i]; i++) {
            char *eq = strchr(argv[i], '=');
            if (eq) { *eq = 0; set_prop(s, argv[i], eq + 1); }
        }
    g_strfreev(argv);
    if (*prop(s, "INSTALLLEVEL")) s->level = atoi(prop(s, "INSTALLLEVEL"));
    int removing = !g_ascii_strcasecmp(prop(s, "REMOVE"), "ALL");
    log_file = log_path ? fopen(log_path, log_append ? "a" : "w") : NULL;
    send(MSG_INFO, "=== Logging started: %s %s ===", path, cmd ? cmd : "");
    uint32_t result;
    if (removing && !s->installed) {
        set_last_error(ERROR_UNKNOWN_PRODUCT, "MsiInstallProduct: product %s is not installed", prop(s, "ProductCode"));
        result = ERROR_UNKNOWN_PRODUCT;
    } else {
        result = run(s, path, removing);
    }
    send(MSG_INFO, "=== Logging stopped: %s; return value %u ===", path, result);
    if (log_file) fclose(log_file);
    log_file = NULL;
    session_free(s);
    g_free(path);
    g_free(cmd);
    return result;
}

/* ---- installed products ---- */

uint32_t MsiEnumProducts(uint32_t index, wchar *buffer)
{
    GPtrArray *list = products();
    uint32_t size = 39, result = index < list->len ? copy_out(list->pdata[index], buffer, &size) : ERROR_NO_MORE_ITEMS;
    g_ptr_array_unref(list);
    return result;
}

uint32_t MsiEnumRelatedProducts(const wchar *upgrade, uint32_t reserved, uint32_t index, wchar *buffer)
{
    char *code = utf8(upgrade);
    GPtrArray *list = products();
    uint32_t result = ERROR_NO_MORE_ITEMS, size = 39, found = 0;
    for (guint i = 0; code && i < list->len && result == ERROR_NO_MORE_ITEMS; i++) {
        GKeyFile *record = load_product(list->pdata[i]);
        char *other = record ? g_key_file_get_string(record, "Product", "UpgradeCode", NULL) : NULL;
        if (other && !g_ascii_strcasecmp(other, code) && found++ == index) result = copy_out(list->pdata[i], buffer, &size);
        g_free(other);
        if (record) g_key_file_free(record);
    }
    g_ptr_array_unref(list);
    g_free(code);
    return result;
}

uint32_t MsiGetProductInfo(const wchar *product, const wchar *property, wchar *buffer, uint32_t *size)
{
    char *code = utf8(product), *name = utf8(property);
    GKeyFile *record = load_product(code);
    char *value = record && name ? g_key_file_get_string(record, "Info", name, NULL) : NULL;
    uint32_t result = !record ? ERROR_UNKNOWN_PRODUCT : !value ? ERROR_UNKNOWN_PROPERTY : copy_out(value, buffer, size);
    if (!record) set_last_error(ERROR_UNKNOWN_PRODUCT, "MsiGetProductInfo: product %s is not installed", code ? code : "");
    if (record) g_key_file_free(record);
    g_free(value);
    g_free(code);
    g_free(name);
    return result;
}

/* ---- formatting: [n] is field n, itself formatted; [Name] a property or directory ---- */

static char *format(Session *s, LibmsiRecord *rec, const char *template, int depth)
{
    GString *out = g_string_new(NULL);
    const char *p = template;
    while (*p) {
        const char *close = *p == '[' ? strchr(p, ']') : NULL;
        if (!close) { g_string_append_c(out, *p++); continue; }
        char *name = g_strndup(p + 1, close - p - 1), *text = NULL;
        long n;
        if (integer(name, &n)) {
            char *raw = n >= 0 && (guint)n <= libmsi_record_get_field_count(rec) ? libmsi_record_get_string(rec, n) : NULL;
            text = raw && depth < 2 ? format(s, rec, raw, depth + 1) : g_strdup(raw ? raw : "");
            g_free(raw);
        } else if (s) {
            text = target_path(s, name, 0);
            if (!text) text = g_strdup(prop(s, name));
        }
        g_string_append(out, text ? text : "");
        g_free(text);
        g_free(name);
        p = close + 1;
    }
    return g_string_free(out, FALSE);
}

uint32_t MsiFormatRecord(intptr_t install, intptr_t record, wchar *buffer, uint32_t *size)
{
    LibmsiRecord *rec = object_of(record, RECORD);
    if (!rec) return ERROR_INVALID_HANDLE;
    char *template = libmsi_record_get_string(rec, 0);
    if (!template || !*template) {
        GString *t = g_string_new(NULL);
        for (guint i = 1; i <= libmsi_record_get_field_count(rec); i++) g_string_append_printf(t, "%u: [%u] ", i, i);
        g_free(template);
        template = g_string_free(t, FALSE);
    }
    char *text = format(object_of(install, SESSION), rec, template, 0);
    uint32_t result = copy_out(text, buffer, size);
    g_free(text);
    g_free(template);
    return result;
}
