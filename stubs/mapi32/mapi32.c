/*
 * Stand-in for MAPI32.DLL on Mono: MAPISendMail in place of the mail client. Each message is
 * written, with its recipients by class, subject, body and attachments, as a text file into
 * the outbox folder that the environment variable MAPISTUB_OUTBOX names (default:
 * mapistub-outbox in the temp folder). It returns the MAPI error codes the caller translates.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_E_BAD_RECIPTYPE 15
#define MAPI_E_INVALID_MESSAGE 17

typedef struct {
    uint32_t reserved, recipient_class;
    char *name, *address;
    uint32_t entry_id_size;
    void *entry_id;
} MapiRecipDesc;

typedef struct {
    uint32_t reserved, flags, position;
    char *path, *name;
    void *type;
} MapiFileDesc;

typedef struct {
    uint32_t reserved;
    char *subject, *note_text, *message_type, *date_received, *conversation_id;
    uint32_t flags;
    MapiRecipDesc *originator;
    uint32_t recip_count;
    MapiRecipDesc *recips;
    uint32_t file_count;
    MapiFileDesc *files;
} MapiMessage;

uint32_t MAPISendMail(void *session, void *window, MapiMessage *message, uint32_t flags, uint32_t reserved)
{
    static const char *classes[] = { NULL, "To", "CC", "BCC" };
    static int count;
    struct stat st;
    if (!message) return MAPI_E_INVALID_MESSAGE;
    for (uint32_t i = 0; i < message->recip_count; i++)
        if (message->recips[i].recipient_class < 1 || message->recips[i].recipient_class > 3) return MAPI_E_BAD_RECIPTYPE;
    for (uint32_t i = 0; i < message->file_count; i++)
        if (!message->files[i].path || stat(message->files[i].path, &st) != 0) return MAPI_E_ATTACHMENT_NOT_FOUND;

    const char *outbox = getenv("MAPISTUB_OUTBOX"), *tmp = getenv("TMPDIR");
    char folder[4096], path[4200];
    if (outbox && *outbox) snprintf(folder, sizeof folder, "%s", outbox);
    else snprintf(folder, sizeof folder, "%s/mapistub-outbox", tmp && *tmp ? tmp : "/tmp");
    mkdir(folder, 0755);
    snprintf(path, sizeof path, "%s/message-%ld-%d-%d.txt", folder, (long)time(NULL), (int)getpid(), ++count);
    FILE *f = fopen(path, "w");
    if (!f) return MAPI_E_FAILURE;
    for (uint32_t i = 0; i < message->recip_count; i++) {
        MapiRecipDesc *r = &message->recips[i];
        if (r->address) fprintf(f, "%s: %s <%s>\n", classes[r->recipient_class], r->name ? r->name : "", r->address);
        else fprintf(f, "%s: %s\n", classes[r->recipient_class], r->name ? r->name : "");
    }
    fprintf(f, "Subject: %s\n", message->subject ? message->subject : "");
    for (uint32_t i = 0; i < message->file_count; i++) {
        MapiFileDesc *a = &message->files[i];
        stat(a->path, &st);
        fprintf(f, "Attachment: %s (%s, %lld bytes)\n", a->name ? a->name : "", a->path, (long long)st.st_size);
    }
    fprintf(f, "\n%s\n", message->note_text ? message->note_text : "");
    return fclose(f) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
