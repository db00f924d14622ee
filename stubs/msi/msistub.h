/* Shared parts of the msi.dll stand-in: handles, strings, error codes. */
#include <stdint.h>
#include <string.h>
#include <libmsi.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_OPEN_FAILED 110
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_DIRECTORY 267
#define ERROR_INSTALL_USEREXIT 1602
#define ERROR_INSTALL_FAILURE 1603
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_FEATURE 1606
#define ERROR_UNKNOWN_COMPONENT 1607
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_BAD_QUERY_SYNTAX 1615
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define ERROR_FUNCTION_NOT_CALLED 1626
#define ERROR_FUNCTION_FAILED 1627

typedef uint16_t wchar;
enum kind { FREE, DATABASE, VIEW, RECORD, SESSION };

intptr_t new_handle(enum kind kind, void *object);
void *object_of(intptr_t h, enum kind kind);
char *utf8(const wchar *s);
uint32_t copy_out(const char *text, wchar *buffer, uint32_t *size);
void session_free(void *session);
void set_last_error(uint32_t code, const char *format, ...);
