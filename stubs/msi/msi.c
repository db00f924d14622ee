/*
 * Stand-in for msi.dll on Mono. The database functions the library calls hand on to Debian's
 * libmsi. The installer engine (engine.c) is a plain stand-in that computes from the package
 * and its own state. Strings come in and go out as UTF-16, as the library's CharSet.Unicode
 * imports pass them; handles are small numbers into a table of the objects they stand for.
 */
#include "msistub.h"

struct handle { enum kind kind; void *object; };

static void quiet(const gchar *domain, GLogLevelFlags level, const gchar *message, gpointer data) { }

/* libmsi warns on stderr for each table a package lacks; the callers handle those cases. */
__attribute__((constructor)) static void silence_warnings(void)
{
    g_log_set_handler(NULL, G_LOG_LEVEL_WARNING, quiet, NULL);
}

static struct handle handles[4096];
static GMutex lock;

static void free_object(enum kind kind, void *object)
{
    if (kind == SESSION) session_free(object); else g_object_unref(object);
}

intptr_t new_handle(enum kind kind, void *object)
{
    intptr_t h = 0;
    g_mutex_lock(&lock);
    for (int i = 1; i < 4096; i++)
        if (handles[i].kind == FREE) { handles[i].kind = kind; handles[i].object = object; h = i; break; }
    g_mutex_unlock(&lock);
    if (!h) free_object(kind, object);
    return h;
}

void *object_of(intptr_t h, enum kind kind)
{
    return (h > 0 && h < 4096 && handles[h].kind == kind) ? handles[h].object : NULL;
}

char *utf8(const wchar *s)
{
    return s ? g_utf16_to_utf8(s, -1, NULL, NULL, NULL) : NULL;
}

/* Copies text into a caller's buffer of *size characters; *size gets the length. */
uint32_t copy_out(const char *text, wchar *buffer, uint32_t *size)
{
    glong length = 0;
    gunichar2 *wide = g_utf8_to_utf16(text ? text : "", -1, NULL, &length, NULL);
    uint32_t result = ERROR_SUCCESS;
    if (!buffer || *size <= (uint32_t)length) {
        if (buffer && *size > 0) buffer[0] = 0;
        result = buffer ? ERROR_MORE_DATA : ERROR_SUCCESS;
    } else {
        memcpy(buffer, wide, (length + 1) * sizeof(wchar));
    }
    *size = (uint32_t)length;
    g_free(wide);
    return result;
}

uint32_t MsiOpenDatabase(const wchar *path, int persist, intptr_t *database)
{
    static const guint flags[] = { LIBMSI_DB_FLAGS_READONLY, LIBMSI_DB_FLAGS_TRANSACT, 0,
                                   LIBMSI_DB_FLAGS_CREATE, LIBMSI_DB_FLAGS_CREATE };
    char *file = utf8(path);
    *database = 0;
    if (!file || persist < 0 || persist > 4) { g_free(file); return ERROR_INVALID_PARAMETER; }
    LibmsiDatabase *db = libmsi_database_new(file, flags[persist], persist ? file : NULL, NULL);
    if (!db) {
        set_last_error(ERROR_OPEN_FAILED, "MsiOpenDatabase: cannot open '%s'", file);
        g_free(file);
        return ERROR_OPEN_FAILED;
    }
    g_free(file);
    *database = new_handle(DATABASE, db);
    return *database ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiCloseHandle(intptr_t h)
{
    if (h == 0) return ERROR_SUCCESS;
    g_mutex_lock(&lock);
    void *object = (h > 0 && h < 4096 && handles[h].kind != FREE) ? handles[h].object : NULL;
    enum kind kind = object ? handles[h].kind : FREE;
    if (object) handles[h].kind = FREE;
    g_mutex_unlock(&lock);
    if (!object) return ERROR_INVALID_HANDLE;
    free_object(kind, object);
    return ERROR_SUCCESS;
}

uint32_t MsiDatabaseOpenView(intptr_t database, const wchar *query, intptr_t *view)
{
    LibmsiDatabase *db = object_of(database, DATABASE);
    *view = 0;
    if (!db) return ERROR_INVALID_HANDLE;
    char *sql = utf8(query);
    LibmsiQuery *q = libmsi_query_new(db, sql, NULL);
    if (!q) set_last_error(ERROR_BAD_QUERY_SYNTAX, "MsiDatabaseOpenView: cannot run '%s'", sql);
    g_free(sql);
    if (!q) return ERROR_BAD_QUERY_SYNTAX;
    *view = new_handle(VIEW, q);
    return *view ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiViewExecute(intptr_t view, intptr_t record)
{
    LibmsiQuery *q = object_of(view, VIEW);
    if (!q) return ERROR_INVALID_HANDLE;
    return libmsi_query_execute(q, object_of(record, RECORD), NULL) ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiViewFetch(intptr_t view, intptr_t *record)
{
    LibmsiQuery *q = object_of(view, VIEW);
    *record = 0;
    if (!q) return ERROR_INVALID_HANDLE;
    LibmsiRecord *rec = libmsi_query_fetch(q, NULL);
    if (!rec) return ERROR_NO_MORE_ITEMS;
    *record = new_handle(RECORD, rec);
    return *record ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiViewGetColumnInfo(intptr_t view, int info, intptr_t *record)
{
    LibmsiQuery *q = object_of(view, VIEW);
    *record = 0;
    if (!q) return ERROR_INVALID_HANDLE;
    LibmsiRecord *rec = libmsi_query_get_column_info(q, info, NULL);
    if (!rec) return ERROR_INVALID_PARAMETER;
    *record = new_handle(RECORD, rec);
    return *record ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiViewClose(intptr_t view)
{
    LibmsiQuery *q = object_of(view, VIEW);
    if (!q) return ERROR_INVALID_HANDLE;
    return libmsi_query_close(q, NULL) ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

intptr_t MsiCreateRecord(uint32_t fields)
{
    return new_handle(RECORD, libmsi_record_new(fields));
}

uint32_t MsiRecordGetFieldCount(intptr_t record)
{
    LibmsiRecord *rec = object_of(record, RECORD);
    return rec ? libmsi_record_get_field_count(rec) : (uint32_t)-1;
}

int MsiRecordIsNull(intptr_t record, uint32_t field)
{
    LibmsiRecord *rec = object_of(record, RECORD);
    return rec ? libmsi_record_is_null(rec, field) : 1;
}

int MsiRecordGetInteger(intptr_t record, uint32_t field)
{
    LibmsiRecord *rec = object_of(record, RECORD);
    return rec ? libmsi_record_get_int(rec, field) : (int)LIBMSI_NULL_INT;
}

uint32_t MsiRecordGetString(intptr_t record, uint32_t field, wchar *buffer, uint32_t *size)
{
    LibmsiRecord *rec = object_of(record, RECORD);
    if (!rec) return ERROR_INVALID_HANDLE;
    char *text = libmsi_record_get_string(rec, field);
    uint32_t result = copy_out(text, buffer, size);
    g_free(text);
    return result;
}

uint32_t MsiRecordSetString(intptr_t record, uint32_t field, const wchar *value)
{
    LibmsiRecord *rec = object_of(record, RECORD);
    if (!rec) return ERROR_INVALID_HANDLE;
    char *text = utf8(value);
    gboolean ok = libmsi_record_set_string(rec, field, text);
    g_free(text);
    return ok ? ERROR_SUCCESS : ERROR_INVALID_PARAMETER;
}
