/* Stand-in for the Windows user32.dll, shell32.dll and kernel32.dll functions the program imports.
 * Built with gcc into libwinstub.so by Assembly-CSharp.csproj; Assembly-CSharp.dll.config maps the three
 * DLL names to it for Mono. kernel32: the file functions FileHelper/LongPathDirectory call, done with POSIX
 * calls (Windows paths with a \\?\ prefix and \ separators are understood). user32: one process-global
 * window (fixed handle, a title string, its place, style, show state and window procedure). user32/shell32: the drop hook (one WH_GETMESSAGE hook; the player's
 * `drop` calls winstub_drop_files, which hands WM_DROPFILES to it). Under Mono on Linux, CharSet.Unicode strings are UTF-16 and
 * Marshal.GetLastWin32Error() reads errno saved after the call, so errno is set to the Win32 error code.
 * At the end: a plain stand-in for VLCUnityPlugin, the VLC for Unity rendering plugin. */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <fnmatch.h>
#include <pthread.h>
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
typedef uint16_t WCHAR;
typedef uint32_t DWORD;
typedef int BOOL;
typedef struct { uint32_t lo, hi; } FILETIME;
typedef struct { DWORD attr; FILETIME created, accessed, written; DWORD size_high, size_low; } FILE_ATTR_DATA;
typedef struct { FILE_ATTR_DATA a; DWORD reserved0, reserved1; WCHAR name[260]; WCHAR alt_name[14]; } FIND_DATAW;

enum { ERROR_FILE_NOT_FOUND = 2, ERROR_PATH_NOT_FOUND = 3, ERROR_ACCESS_DENIED = 5, ERROR_INVALID_HANDLE = 6,
       ERROR_NOT_ENOUGH_MEMORY = 8, ERROR_NO_MORE_FILES = 18, ERROR_GEN_FAILURE = 31, ERROR_SHARING_VIOLATION = 32,
       ERROR_FILE_EXISTS = 80, ERROR_INVALID_PARAMETER = 87, ERROR_DISK_FULL = 112, ERROR_DIR_NOT_EMPTY = 145,
       ERROR_ALREADY_EXISTS = 183, ERROR_FILENAME_EXCED_RANGE = 206, ERROR_DIRECTORY = 267,
       ERROR_INVALID_HOOK_HANDLE = 1404 };
#define INVALID_FILE_ATTRIBUTES 0xFFFFFFFFu
#define FILE_ATTRIBUTE_READONLY 1u
#define FILE_ATTRIBUTE_DIRECTORY 16u
#define FILE_ATTRIBUTE_NORMAL 128u
#define FILE_ATTRIBUTE_REPARSE_POINT 1024u
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

/* ---- strings and paths ---- */

/* UTF-16 (NUL-terminated) to a malloc'ed UTF-8 string; unpaired surrogates become U+FFFD. */
static char *utf8_from_utf16(const WCHAR *w) {
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *o = s;
    if (!s) return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        else if (c >= 0xD800 && c < 0xE000) c = 0xFFFD;
        if (c < 0x80) *o++ = (char)c;
        else if (c < 0x800) { *o++ = 0xC0 | (c >> 6); *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | (c >> 12); *o++ = 0x80 | ((c >> 6) & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | (c >> 18); *o++ = 0x80 | ((c >> 12) & 0x3F); *o++ = 0x80 | ((c >> 6) & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return s;
}

/* UTF-8 to UTF-16 into out (size units, always NUL-terminated); returns the units written. */
static size_t utf16_from_utf8(const char *s, WCHAR *out, size_t size) {
    const unsigned char *p = (const unsigned char *)s;
    size_t k = 0;
    if (!size) return 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        else if (c >= 0x80) c = 0xFFFD;
        for (; more && (*p & 0xC0) == 0x80; more--) c = (c << 6) | (*p++ & 0x3F);
        if (more) c = 0xFFFD;
        if (c >= 0x10000) {
            if (k + 2 >= size) break;
            c -= 0x10000; out[k++] = 0xD800 | (c >> 10); out[k++] = 0xDC00 | (c & 0x3FF);
        } else {
            if (k + 1 >= size) break;
            out[k++] = (WCHAR)c;
        }
    }
    out[k] = 0;
    return k;
}

/* A Windows path to a malloc'ed POSIX path: "\\?\UNC\" -> "//", "\\?\" and "\\.\" dropped, "\" -> "/". */
static char *posix_path(const WCHAR *w) {
    if (!w) return NULL;
    char *s = utf8_from_utf16(w), *p = s;
    if (!s) return NULL;
    if (!strncasecmp(p, "\\\\?\\UNC\\", 8)) { p += 6; p[0] = p[1] = '/'; }
    else if (!strncmp(p, "\\\\?\\", 4) || !strncmp(p, "\\\\.\\", 4)) p += 4;
    for (char *q = p; *q; q++) if (*q == '\\') *q = '/';
    memmove(s, p, strlen(p) + 1);
    return s;
}

/* ---- errors ---- */

static int parent_exists(const char *path) {
    char *copy = strdup(path), *slash;
    struct stat st;
    if (!copy) return 1;
    size_t n = strlen(copy);
    while (n > 1 && copy[n - 1] == '/') copy[--n] = 0;
    slash = strrchr(copy, '/');
    int ok = !slash ? 1 : (slash == copy ? 1 : (*slash = 0, stat(copy, &st) == 0 && S_ISDIR(st.st_mode)));
    free(copy);
    return ok;
}

/* The Win32 code for the errno of a failed call on path. */
static int win32_error(int e, const char *path) {
    switch (e) {
    case ENOENT: return path && !parent_exists(path) ? ERROR_PATH_NOT_FOUND : ERROR_FILE_NOT_FOUND;
    case ENOTDIR: case ELOOP: return ERROR_PATH_NOT_FOUND;
    case EACCES: case EPERM: case EROFS: case EISDIR: return ERROR_ACCESS_DENIED;
    case EEXIST: return ERROR_ALREADY_EXISTS;
    case ENOTEMPTY: return ERROR_DIR_NOT_EMPTY;
    case ENAMETOOLONG: return ERROR_FILENAME_EXCED_RANGE;
    case ENOSPC: case EDQUOT: return ERROR_DISK_FULL;
    case EBUSY: case ETXTBSY: return ERROR_SHARING_VIOLATION;
    case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
    case EINVAL: return ERROR_INVALID_PARAMETER;
    default: return ERROR_GEN_FAILURE;
    }
}

/* Frees path and sets the last error (errno) to code; returns 0 (FALSE). */
static int fail(char *path, int code) { free(path); errno = code; return 0; }
static int fail_errno(char *path) { int code = win32_error(errno, path); return fail(path, code); }
static int succeed(char *path) { free(path); errno = 0; return 1; }

/* ---- attributes ---- */

static FILETIME filetime(struct timespec t) {
    uint64_t v = (uint64_t)((int64_t)t.tv_sec * 10000000 + t.tv_nsec / 100 + 116444736000000000LL);
    FILETIME f = { (uint32_t)v, (uint32_t)(v >> 32) };
    return f;
}

/* Windows attributes, times and size of path (a symlink is a reparse point with its target's data). */
static int file_data(const char *path, FILE_ATTR_DATA *d) {
    struct stat st, target;
    if (lstat(path, &st) != 0) return -1;
    DWORD attr = (st.st_mode & S_IWUSR) ? 0 : FILE_ATTRIBUTE_READONLY; /* a link's own mode: never read-only */
    if (S_ISLNK(st.st_mode)) {
        attr |= FILE_ATTRIBUTE_REPARSE_POINT;
        if (stat(path, &target) == 0) st = target;
    }
    if (S_ISDIR(st.st_mode)) attr |= FILE_ATTRIBUTE_DIRECTORY;
    d->attr = attr ? attr : FILE_ATTRIBUTE_NORMAL;
    struct timespec created = st.st_ctim.tv_sec < st.st_mtim.tv_sec ? st.st_ctim : st.st_mtim;
    d->created = filetime(created);
    d->accessed = filetime(st.st_atim);
    d->written = filetime(st.st_mtim);
    uint64_t size = S_ISDIR(st.st_mode) ? 0 : (uint64_t)st.st_size;
    d->size_high = (DWORD)(size >> 32);
    d->size_low = (DWORD)size;
    return 0;
}

EXPORT DWORD GetFileAttributesW(const WCHAR *name) {
    char *p = posix_path(name);
    FILE_ATTR_DATA d;
    if (!p) { errno = ERROR_INVALID_PARAMETER; return INVALID_FILE_ATTRIBUTES; }
    if (file_data(p, &d) != 0) { fail_errno(p); return INVALID_FILE_ATTRIBUTES; }
    succeed(p);
    return d.attr;
}

EXPORT BOOL GetFileAttributesExW(const WCHAR *name, int level, FILE_ATTR_DATA *out) {
    char *p = posix_path(name);
    if (!p || level != 0 || !out) return fail(p, ERROR_INVALID_PARAMETER);
    if (file_data(p, out) != 0) return fail_errno(p);
    return succeed(p);
}

/* Only the read-only bit has a meaning here: it is the owner's write permission (a symlink has none). */
EXPORT BOOL SetFileAttributesW(const WCHAR *name, DWORD attributes) {
    char *p = posix_path(name);
    struct stat st;
    if (!p) return fail(p, ERROR_INVALID_PARAMETER);
    if (lstat(p, &st) != 0) return fail_errno(p);
    if (S_ISLNK(st.st_mode)) return succeed(p);
    mode_t mode = (attributes & FILE_ATTRIBUTE_READONLY) ? (st.st_mode & ~S_IWUSR) : (st.st_mode | S_IWUSR);
    if (chmod(p, mode & 07777) != 0) return fail_errno(p);
    return succeed(p);
}

/* ---- files and directories ---- */

/* The program walks up to a drive root to make missing parents; POSIX roots are not drive roots, so the
   stand-in makes the missing parents itself, as that walk would. */
EXPORT BOOL CreateDirectoryW(const WCHAR *name, void *security) {
    char *p = posix_path(name);
    (void)security;
    if (!p) return fail(p, ERROR_INVALID_PARAMETER);
    if (mkdir(p, 0777) == 0) return succeed(p);
    if (errno != ENOENT) return fail_errno(p);
    for (char *s = strchr(p + 1, '/'); s; s = strchr(s + 1, '/')) {
        *s = 0;
        mkdir(p, 0777);
        *s = '/';
    }
    if (mkdir(p, 0777) != 0) return fail_errno(p);
    return succeed(p);
}

/* Windows refuses to remove a read-only directory; a symlink (reparse point) is removed as one entry. */
EXPORT BOOL RemoveDirectoryW(const WCHAR *name) {
    char *p = posix_path(name);
    struct stat st;
    if (!p) return fail(p, ERROR_INVALID_PARAMETER);
    if (lstat(p, &st) != 0) return fail_errno(p);
    if (S_ISLNK(st.st_mode)) return unlink(p) == 0 ? succeed(p) : fail_errno(p);
    if (!S_ISDIR(st.st_mode)) return fail(p, ERROR_DIRECTORY);
    if (!(st.st_mode & S_IWUSR)) return fail(p, ERROR_ACCESS_DENIED);
    if (rmdir(p) != 0) return errno == EEXIST ? fail(p, ERROR_DIR_NOT_EMPTY) : fail_errno(p);
    return succeed(p);
}

/* Windows refuses to delete a directory or a read-only file (ERROR_ACCESS_DENIED). */
EXPORT BOOL DeleteFileW(const WCHAR *name) {
    char *p = posix_path(name);
    struct stat st;
    if (!p) return fail(p, ERROR_INVALID_PARAMETER);
    if (lstat(p, &st) != 0) return fail_errno(p);
    if (S_ISDIR(st.st_mode) || (S_ISREG(st.st_mode) && !(st.st_mode & S_IWUSR))) return fail(p, ERROR_ACCESS_DENIED);
    if (unlink(p) != 0) return fail_errno(p);
    return succeed(p);
}

/* Copies contents, permissions and the access/write times, as CopyFile keeps the attributes and times. */
EXPORT BOOL CopyFileW(const WCHAR *from, const WCHAR *to, BOOL fail_if_exists) {
    char *src = posix_path(from), *dst = posix_path(to), buf[65536];
    struct stat st, dst_st;
    int in = -1, out = -1, code = 0;
    if (!src || !dst) { code = ERROR_INVALID_PARAMETER; goto done; }
    if ((in = open(src, O_RDONLY)) < 0 || fstat(in, &st) != 0) { code = win32_error(errno, src); goto done; }
    if (S_ISDIR(st.st_mode)) { code = ERROR_ACCESS_DENIED; goto done; }
    if (stat(dst, &dst_st) == 0) {
        if (fail_if_exists) { code = ERROR_FILE_EXISTS; goto done; }
        if (S_ISDIR(dst_st.st_mode)) { code = ERROR_ACCESS_DENIED; goto done; }
        if (dst_st.st_dev == st.st_dev && dst_st.st_ino == st.st_ino) { code = ERROR_SHARING_VIOLATION; goto done; }
    }
    out = open(dst, O_WRONLY | O_CREAT | (fail_if_exists ? O_EXCL : O_TRUNC), st.st_mode & 0777);
    if (out < 0) { code = errno == EEXIST ? ERROR_FILE_EXISTS : win32_error(errno, dst); goto done; }
    for (;;) {
        ssize_t n = read(in, buf, sizeof buf), w = 0;
        if (n < 0 && errno == EINTR) continue;
        if (n < 0) { code = win32_error(errno, src); goto done; }
        if (n == 0) break;
        while (w < n) {
            ssize_t k = write(out, buf + w, (size_t)(n - w));
            if (k < 0 && errno == EINTR) continue;
            if (k < 0) { code = win32_error(errno, dst); goto done; }
            w += k;
        }
    }
    struct timespec times[2] = { st.st_atim, st.st_mtim };
    fchmod(out, st.st_mode & 0777);
    futimens(out, times);
done:
    if (in >= 0) close(in);
    if (out >= 0 && close(out) != 0 && !code) code = win32_error(errno, dst);
    free(src);
    free(dst);
    errno = code;
    return code == 0;
}

/* ---- FindFirstFileW / FindNextFileW / FindClose ---- */

typedef struct { DIR *dir; char *path; char *pattern; } FIND_STATE;

/* Fills out with the next entry of the search whose name matches; 0 at the end. */
static int find_next(FIND_STATE *f, FIND_DATAW *out) {
    struct dirent *e;
    while ((e = readdir(f->dir)) != NULL) {
        if (fnmatch(f->pattern, e->d_name, FNM_CASEFOLD) != 0) continue;
        size_t len = strlen(f->path) + strlen(e->d_name) + 2;
        char *full = malloc(len);
        if (!full) continue;
        snprintf(full, len, "%s/%s", f->path, e->d_name);
        int ok = file_data(full, &out->a) == 0;
        free(full);
        if (!ok) continue;
        out->reserved0 = out->reserved1 = 0;
        utf16_from_utf8(e->d_name, out->name, 260);
        out->alt_name[0] = 0;
        return 1;
    }
    return 0;
}

static void find_free(FIND_STATE *f) {
    if (f->dir) closedir(f->dir);
    free(f->path);
    free(f);
}

/* spec is "dir\pattern" with * and ? wildcards ("*.*" matches every name, as on Windows). */
EXPORT void *FindFirstFileW(const WCHAR *spec, FIND_DATAW *out) {
    char *p = posix_path(spec), *slash;
    FIND_STATE *f = p ? calloc(1, sizeof *f) : NULL;
    if (!f) { fail(p, ERROR_INVALID_PARAMETER); return INVALID_HANDLE_VALUE; }
    slash = strrchr(p, '/');
    if (!slash) { f->path = strdup("."); f->pattern = p; }
    else { *slash = 0; f->path = strdup(*p ? p : "/"); f->pattern = slash + 1; }
    f->pattern = strdup(strcmp(f->pattern, "*.*") == 0 ? "*" : f->pattern);
    free(p);
    if (!f->path || !f->pattern) { free(f->pattern); find_free(f); errno = ERROR_NOT_ENOUGH_MEMORY; return INVALID_HANDLE_VALUE; }
    f->dir = opendir(f->path);
    if (!f->dir) {
        int code = errno == ENOENT ? ERROR_PATH_NOT_FOUND : win32_error(errno, f->path);
        free(f->pattern); find_free(f); errno = code;
        return INVALID_HANDLE_VALUE;
    }
    if (!find_next(f, out)) { free(f->pattern); find_free(f); errno = ERROR_FILE_NOT_FOUND; return INVALID_HANDLE_VALUE; }
    errno = 0;
    return f;
}

EXPORT BOOL FindNextFileW(void *handle, FIND_DATAW *out) {
    if (!handle || handle == INVALID_HANDLE_VALUE) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!find_next((FIND_STATE *)handle, out)) { errno = ERROR_NO_MORE_FILES; return 0; }
    errno = 0;
    return 1;
}

EXPORT BOOL FindClose(void *handle) {
    if (!handle || handle == INVALID_HANDLE_VALUE) { errno = ERROR_INVALID_HANDLE; return 0; }
    FIND_STATE *f = handle;
    free(f->pattern);
    find_free(f);
    errno = 0;
    return 1;
}

/* ---- process and modules ---- */

#define MODULE_HANDLE ((void *)(intptr_t)0x400000)
EXPORT DWORD GetCurrentThreadId(void) { return (DWORD)syscall(SYS_gettid); }
/* Every module name is "loaded": the program only asks for its own module. */
EXPORT void *GetModuleHandleW(const WCHAR *name) { (void)name; return MODULE_HANDLE; }
EXPORT void *GetModuleHandleA(const char *name) { (void)name; return MODULE_HANDLE; }
EXPORT void *GetModuleHandle(const char *name) { (void)name; return MODULE_HANDLE; } /* CharSet.Auto = UTF-8 on Mono/Linux */

/* ---- user32: the program's one window ---- */

#define WINDOW_HANDLE ((void *)(intptr_t)0x10010)
static pthread_mutex_t window_lock = PTHREAD_MUTEX_INITIALIZER;
static char *window_title; /* UTF-8; NULL until a title is set */

/* With no title set yet (the host has not named the window), any title finds the one window. */
static void *find_window(const char *title) {
    pthread_mutex_lock(&window_lock);
    int found = !title || !window_title || strcmp(title, window_title) == 0;
    pthread_mutex_unlock(&window_lock);
    return found ? WINDOW_HANDLE : NULL;
}

static BOOL set_window_text(void *hwnd, char *title) {
    if (hwnd != WINDOW_HANDLE || !title) { free(title); return 0; }
    pthread_mutex_lock(&window_lock);
    free(window_title);
    window_title = title;
    pthread_mutex_unlock(&window_lock);
    return 1;
}

EXPORT void *FindWindowA(const char *cls, const char *title) { (void)cls; return find_window(title); }
EXPORT void *FindWindow(const char *cls, const char *title) { (void)cls; return find_window(title); }
EXPORT void *FindWindowW(const WCHAR *cls, const WCHAR *title) {
    char *t = title ? utf8_from_utf16(title) : NULL;
    void *h = find_window(t);
    (void)cls;
    free(t);
    return h;
}
EXPORT BOOL SetWindowTextA(void *hwnd, const char *s) { return set_window_text(hwnd, strdup(s ? s : "")); }
EXPORT BOOL SetWindowText(void *hwnd, const char *s) { return set_window_text(hwnd, strdup(s ? s : "")); }
EXPORT BOOL SetWindowTextW(void *hwnd, const WCHAR *s) {
    static const WCHAR empty[1] = { 0 };
    return set_window_text(hwnd, utf8_from_utf16(s ? s : empty));
}
EXPORT void *GetActiveWindow(void) { return WINDOW_HANDLE; }

/* For the player: the window title as UTF-16 into buf (size units, NUL-terminated), like GetWindowTextW;
 * returns the units copied. */
EXPORT int winstub_get_window_title(WCHAR *buf, int size) {
    if (!buf || size <= 0) return 0;
    pthread_mutex_lock(&window_lock);
    int n = (int)utf16_from_utf8(window_title ? window_title : "", buf, (size_t)size);
    pthread_mutex_unlock(&window_lock);
    return n;
}

/* ---- user32/shell32: the drop hook ---- */

#define WH_GETMESSAGE 3
#define WM_DROPFILES 0x0233
#define HC_ACTION 0
#define PM_REMOVE 1
#define HOOK_HANDLE ((void *)(intptr_t)0x20010)
#define DROP_MAGIC 0x50524F44u
typedef struct { int32_t x, y; } POINT;
typedef struct { void *hwnd; uint32_t message; uintptr_t wParam; intptr_t lParam; DWORD time; POINT pt; } MSG;
typedef intptr_t (*HOOKPROC)(int code, uintptr_t wParam, MSG *msg);
/* An HDROP: the dropped names (UTF-16) and the drop point (client coordinates). */
typedef struct { uint32_t magic; POINT pt; unsigned count; WCHAR **names; } DROP;

static HOOKPROC message_hook; /* the WH_GETMESSAGE hook procedure; NULL when none is installed */
static BOOL window_accepts_files;

/* One hook, for WH_GETMESSAGE (the one the program installs); a second call replaces the procedure. */
EXPORT void *SetWindowsHookEx(int type, HOOKPROC proc, void *module, DWORD thread) {
    (void)module; (void)thread;
    if (type != WH_GETMESSAGE || !proc) { errno = ERROR_INVALID_PARAMETER; return NULL; }
    pthread_mutex_lock(&window_lock);
    message_hook = proc;
    pthread_mutex_unlock(&window_lock);
    errno = 0;
    return HOOK_HANDLE;
}

/* There is no other hook in the chain. */
EXPORT intptr_t CallNextHookEx(void *hook, int code, uintptr_t wParam, MSG *msg) {
    (void)hook; (void)code; (void)wParam; (void)msg;
    return 0;
}

EXPORT BOOL UnhookWindowsHookEx(void *hook) {
    pthread_mutex_lock(&window_lock);
    int ok = hook == HOOK_HANDLE && message_hook;
    if (ok) message_hook = NULL;
    pthread_mutex_unlock(&window_lock);
    errno = ok ? 0 : ERROR_INVALID_HOOK_HANDLE;
    return ok;
}

EXPORT void DragAcceptFiles(void *hwnd, BOOL accept) {
    if (hwnd != WINDOW_HANDLE) return;
    pthread_mutex_lock(&window_lock);
    window_accepts_files = accept != 0;
    pthread_mutex_unlock(&window_lock);
}

static DROP *drop_from(void *hdrop) {
    DROP *d = hdrop;
    return d && d->magic == DROP_MAGIC ? d : NULL;
}

/* index 0xFFFFFFFF: the number of files; buf NULL: the name's length without the NUL; else the name copied into
 * buf (size units, NUL-terminated, cut to fit) and the units copied. */
EXPORT unsigned DragQueryFileW(void *hdrop, unsigned index, WCHAR *buf, unsigned size) {
    DROP *d = drop_from(hdrop);
    if (!d) return 0;
    if (index == 0xFFFFFFFFu) return d->count;
    if (index >= d->count) return 0;
    const WCHAR *name = d->names[index];
    unsigned n = 0;
    while (name[n]) n++;
    if (!buf) return n;
    if (!size) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(buf, name, n * sizeof *buf);
    buf[n] = 0;
    return n;
}

EXPORT BOOL DragQueryPoint(void *hdrop, POINT *pt) {
    DROP *d = drop_from(hdrop);
    if (!d || !pt) return 0;
    *pt = d->pt;
    return 1; /* the drop is in the client area */
}

static void drop_free(DROP *d) {
    for (unsigned i = 0; i < d->count; i++) free(d->names[i]);
    free(d->names);
    d->magic = 0;
    free(d);
}

EXPORT void DragFinish(void *hdrop) {
    DROP *d = drop_from(hdrop);
    if (d) drop_free(d);
}

/* For the player: files dropped on the window at (x, y). paths is UTF-8, '|' between paths (empty parts are
 * skipped). Builds an HDROP and hands WM_DROPFILES to the installed hook on this thread, as the message loop
 * would when it takes the message; the hook frees the HDROP with DragFinish. Returns 1 when delivered, 0 when
 * no hook is installed or the window does not accept files. */
EXPORT int winstub_drop_files(const char *paths, int x, int y) {
    pthread_mutex_lock(&window_lock);
    HOOKPROC hook = window_accepts_files ? message_hook : NULL;
    pthread_mutex_unlock(&window_lock);
    if (!hook) return 0;
    DROP *d = calloc(1, sizeof *d);
    size_t len = strlen(paths ? paths : "");
    char *copy = malloc(len + 1), *part, *save = NULL;
    if (!d || !copy || !(d->names = calloc(len / 2 + 1, sizeof *d->names))) { free(copy); free(d); return 0; }
    memcpy(copy, paths ? paths : "", len + 1);
    for (part = strtok_r(copy, "|", &save); part; part = strtok_r(NULL, "|", &save)) {
        size_t units = strlen(part) + 1; /* UTF-16 never needs more units than UTF-8 bytes */
        WCHAR *name = malloc(units * sizeof *name);
        if (!name) continue;
        utf16_from_utf8(part, name, units);
        d->names[d->count++] = name;
    }
    free(copy);
    d->magic = DROP_MAGIC;
    d->pt.x = x;
    d->pt.y = y;
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    MSG msg = { WINDOW_HANDLE, WM_DROPFILES, (uintptr_t)d, 0,
                (DWORD)((uint64_t)now.tv_sec * 1000 + now.tv_nsec / 1000000), { x, y } };
    hook(HC_ACTION, PM_REMOVE, &msg);
    return 1;
}

/* ---- user32: the window's place, style and show state, and its window procedure (WindowController,
 * WindowMinSizeHook) ---- */

#define GWLP_WNDPROC (-4)
#define GWL_STYLE (-16)
#define GWL_EXSTYLE (-20)
#define GWLP_USERDATA (-21)
#define WM_GETMINMAXINFO 0x0024
#define WS_MAXIMIZE 0x01000000u
#define WS_MINIMIZE 0x20000000u
#define WS_VISIBLE 0x10000000u
#define WS_OVERLAPPEDWINDOW 0x00CF0000u
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define ERROR_INVALID_INDEX 1413
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { POINT reserved, max_size, max_position, min_track, max_track; } MINMAXINFO;
typedef intptr_t (*WNDPROC)(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam);

/* The window handles no message itself. WM_GETMINMAXINFO: the sizes filled in by the caller stay. */
EXPORT intptr_t DefWindowProcA(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam) {
    (void)hwnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

EXPORT intptr_t CallWindowProcA(WNDPROC proc, void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam) {
    return proc ? proc(hwnd, msg, wParam, lParam) : 0;
}

/* The screen is 1920x1080 with a work area 1040 high (as the engine stand-in's display layout); the window starts
 * framed, visible, filling the screen. normal_rect is the place a minimized or maximized window is restored to. */
static RECT window_rect = { 0, 0, 1920, 1080 }, normal_rect = { 0, 0, 1920, 1080 };
static uint32_t window_style = WS_OVERLAPPEDWINDOW | WS_VISIBLE, window_exstyle;
static intptr_t window_userdata;
static WNDPROC window_proc = DefWindowProcA;

EXPORT BOOL GetWindowRect(void *hwnd, RECT *rect) {
    if (hwnd != WINDOW_HANDLE || !rect) { errno = hwnd != WINDOW_HANDLE ? ERROR_INVALID_WINDOW_HANDLE : ERROR_INVALID_PARAMETER; return 0; }
    pthread_mutex_lock(&window_lock);
    *rect = window_rect;
    pthread_mutex_unlock(&window_lock);
    errno = 0;
    return 1;
}

/* As a move or resize does: the window procedure is asked for WM_GETMINMAXINFO (the lock is not held while it
 * runs: it may call back in), and the size is kept within the minimum and maximum tracking size it answers. */
EXPORT BOOL MoveWindow(void *hwnd, int x, int y, int width, int height, BOOL repaint) {
    (void)repaint;
    if (hwnd != WINDOW_HANDLE) { errno = ERROR_INVALID_WINDOW_HANDLE; return 0; }
    pthread_mutex_lock(&window_lock);
    WNDPROC proc = window_proc;
    pthread_mutex_unlock(&window_lock);
    MINMAXINFO info = { { 0, 0 }, { 1920, 1040 }, { 0, 0 }, { 136, 39 }, { 32767, 32767 } };
    proc(WINDOW_HANDLE, WM_GETMINMAXINFO, 0, (intptr_t)&info);
    if (width < info.min_track.x) width = info.min_track.x;
    if (height < info.min_track.y) height = info.min_track.y;
    if (width > info.max_track.x) width = info.max_track.x;
    if (height > info.max_track.y) height = info.max_track.y;
    pthread_mutex_lock(&window_lock);
    RECT r = { x, y, x + width, y + height };
    window_rect = r;
    if (!(window_style & (WS_MINIMIZE | WS_MAXIMIZE))) normal_rect = r;
    pthread_mutex_unlock(&window_lock);
    errno = 0;
    return 1;
}

/* Returns whether the window was visible before. Hide 0; show normal/restore 1, 4, 9, 10 (back to the normal place);
 * minimize 2, 6, 7, 11; maximize 3 (the work area); show as it is 5, 8. Other commands change nothing. */
EXPORT BOOL ShowWindow(void *hwnd, int command) {
    if (hwnd != WINDOW_HANDLE) { errno = ERROR_INVALID_WINDOW_HANDLE; return 0; }
    pthread_mutex_lock(&window_lock);
    BOOL was_visible = (window_style & WS_VISIBLE) != 0;
    RECT work = { 0, 0, 1920, 1040 };
    switch (command) {
    case 0: window_style &= ~WS_VISIBLE; break;
    case 1: case 4: case 9: case 10:
        window_style = (window_style & ~(WS_MINIMIZE | WS_MAXIMIZE)) | WS_VISIBLE;
        window_rect = normal_rect;
        break;
    case 2: case 6: case 7: case 11: window_style = (window_style & ~WS_MAXIMIZE) | WS_MINIMIZE | WS_VISIBLE; break;
    case 3:
        window_style = (window_style & ~WS_MINIMIZE) | WS_MAXIMIZE | WS_VISIBLE;
        window_rect = work;
        break;
    case 5: case 8: window_style |= WS_VISIBLE; break;
    default: break;
    }
    pthread_mutex_unlock(&window_lock);
    errno = 0;
    return was_visible;
}

/* The window's longs: style, extended style, user data, and (SetWindowLongPtr only) the window procedure. Any other
 * index (positive ones are extra window bytes, of which this window has none) fails with ERROR_INVALID_INDEX. Returns
 * the previous value. */
static intptr_t set_window_long(void *hwnd, int index, intptr_t value, int pointer) {
    intptr_t old;
    if (hwnd != WINDOW_HANDLE) { errno = ERROR_INVALID_WINDOW_HANDLE; return 0; }
    pthread_mutex_lock(&window_lock);
    switch (index) {
    case GWL_STYLE: old = (int32_t)window_style; window_style = (uint32_t)value; break;
    case GWL_EXSTYLE: old = (int32_t)window_exstyle; window_exstyle = (uint32_t)value; break;
    case GWLP_USERDATA: old = window_userdata; window_userdata = pointer ? value : (int32_t)value; break;
    case GWLP_WNDPROC:
        if (pointer && value) { old = (intptr_t)window_proc; window_proc = (WNDPROC)value; break; }
        /* fall through: a 32-bit long cannot hold the procedure of a 64-bit process */
    default: pthread_mutex_unlock(&window_lock); errno = ERROR_INVALID_INDEX; return 0;
    }
    pthread_mutex_unlock(&window_lock);
    errno = 0;
    return old;
}

EXPORT int32_t SetWindowLong(void *hwnd, int index, int32_t value) { return (int32_t)set_window_long(hwnd, index, value, 0); }
EXPORT intptr_t SetWindowLongPtr(void *hwnd, int index, intptr_t value) { return set_window_long(hwnd, index, value, 1); }

/* For the player and tests: the window's style bits (WS_VISIBLE, WS_MINIMIZE, WS_MAXIMIZE…), as GetWindowLong(GWL_STYLE)
 * reads them. */
EXPORT uint32_t winstub_get_window_style(void) {
    pthread_mutex_lock(&window_lock);
    uint32_t style = window_style;
    pthread_mutex_unlock(&window_lock);
    return style;
}

/* ---- VLCUnityPlugin: the VLC for Unity rendering plugin (VlcUnityInterop). A renderer is not rebuilt here: the
 * plugin's calls are accepted and remembered, and its render event does nothing. ---- */

static int vlc_unity_bit_depth = 8;

static void vlc_unity_render_event(int event_id) { (void)event_id; }

/* Binds a player to a texture: only a real player and texture can be bound. */
EXPORT int libvlc_unity_set_unity_texture_vulkan(void *media_player, void *texture) {
    return media_player != NULL && texture != NULL;
}

EXPORT void libvlc_unity_set_bit_depth_format(void *media_player, int bit_depth) {
    (void)media_player;
    vlc_unity_bit_depth = bit_depth;
}

/* For tests: the bit depth last set. */
EXPORT int winstub_vlc_unity_bit_depth(void) { return vlc_unity_bit_depth; }

EXPORT void *GetRenderEventFunc(void) { return (void *)vlc_unity_render_event; }
