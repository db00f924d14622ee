/*
 * Stand-in for the kernel32 and user32 calls the library makes on Mono:
 * GlobalMemoryStatusEx from the Linux kernel's memory figures (/proc/meminfo), and the system
 * menu calls (GetSystemMenu, GetMenuItemCount, EnableMenuItem, DrawMenuBar) over a menu kept
 * per window: Restore, Move, Size, Minimize, Maximize, a separator and Close.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MENU_ITEMS 7
#define MF_BYPOSITION 0x400
#define MF_STATE 0x3

typedef struct {
    uint32_t length, memory_load;
    uint64_t total_phys, avail_phys, total_page_file, avail_page_file, total_virtual, avail_virtual, avail_extended_virtual;
} MEMORYSTATUSEX;

static uint64_t meminfo(const char *file, const char *key)
{
    char line[256];
    unsigned long long value = 0;
    size_t n = strlen(key);
    FILE *f = fopen(file, "r");
    while (f && fgets(line, sizeof line, f))
        if (!strncmp(line, key, n) && line[n] == ':') { sscanf(line + n + 1, "%llu", &value); break; }
    if (f) fclose(f);
    return value * 1024;
}

int GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    if (!status || status->length != sizeof(MEMORYSTATUSEX)) return 0;
    uint64_t total = meminfo("/proc/meminfo", "MemTotal"), avail = meminfo("/proc/meminfo", "MemAvailable");
    if (!total) return 0;
    status->total_phys = total;
    status->avail_phys = avail;
    status->memory_load = (uint32_t)(100 * (total - avail) / total);
    status->total_page_file = total + meminfo("/proc/meminfo", "SwapTotal");
    status->avail_page_file = avail + meminfo("/proc/meminfo", "SwapFree");
    status->total_virtual = (uint64_t)1 << 47;
    status->avail_virtual = status->total_virtual - meminfo("/proc/self/status", "VmSize");
    status->avail_extended_virtual = 0;
    return 1;
}

/* The system menus: one per window, the menu handle being its slot's address. */
typedef struct { void *window; int drawn; uint32_t state[MENU_ITEMS]; } Menu;
static Menu menus[256];

void *GetSystemMenu(void *window, int revert)
{
    Menu *free_slot = NULL;
    for (int i = 0; i < 256; i++) {
        if (menus[i].window == window) {
            if (revert) { memset(menus[i].state, 0, sizeof menus[i].state); return NULL; }
            return &menus[i];
        }
        if (!menus[i].window && !free_slot) free_slot = &menus[i];
    }
    if (!window || !free_slot || revert) return NULL;
    free_slot->window = window;
    return free_slot;
}

static Menu *menu_of(void *handle)
{
    Menu *m = handle;
    return m >= menus && m < menus + 256 && m->window ? m : NULL;
}

int GetMenuItemCount(void *menu)
{
    return menu_of(menu) ? MENU_ITEMS : -1;
}

/* Returns the item's previous state, or -1 when there is no such item; items are addressed by
 * position only. */
int EnableMenuItem(void *menu, uint32_t item, uint32_t flags)
{
    Menu *m = menu_of(menu);
    if (!m || !(flags & MF_BYPOSITION) || item >= MENU_ITEMS) return -1;
    int previous = m->state[item];
    m->state[item] = flags & MF_STATE;
    return previous;
}

int DrawMenuBar(void *window)
{
    for (int i = 0; i < 256; i++)
        if (menus[i].window && menus[i].window == window) { menus[i].drawn++; return 1; }
    return 0;
}
