/* Stand-in for the watch's USB (MTP) connection: the libmtp-based layer that MtpBindings.cs calls
   as "__Internal". A watch is a folder standing for its storage; CYNOVEX_WATCH names it (several
   folders separated by ':' are several watches). watch_stub_plug/unplug attach and detach them, as
   the USB cable would; a device answers only while attached and while its folder exists.
   SYSTEM/identity.txt holds the watch's identity (key=value lines: storage_id, capacity).
   File ids are a hash of the file's path in the folder; files are found by path, else by name alone.
   A file sent to "UPDATE" is firmware ("CYNOVEX FIRMWARE major.minor.build" first line): its
   version is taken into SYSTEM/m087.set, as the watch does when it restarts. Layout: stubs/watch. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <dirent.h>
#include <sys/stat.h>
#include <limits.h>

#define MAXW 8
#define MAXF 2048

/* the settings image library (CynovexMac/native/settings.c), linked into the same library */
int g_ReadSettingsFromFile(const char *path);
void g_ReadSettingsBinary(const unsigned char *bytes, int count);
void g_GetSettingsBinary(unsigned char *buf);
int g_GetSettingsSize(void);
int crc32(int crc, const unsigned char *buf, int len);
void g_Set_settings_version_firmware_major(int value);
void g_Set_settings_version_firmware_minor(int value);
void g_Set_settings_version_firmware_build(int value);

static char dirs[MAXW][1024];
static int ndirs = -1;
static int att[MAXW], natt; /* attached watches (folder indexes), in the order they were plugged */
static int cur = -1;        /* the open device */
static char files[MAXF][256];
static int nfiles;

static void load(void)
{
    if (ndirs >= 0)
        return;
    ndirs = 0;
    const char *e = getenv("CYNOVEX_WATCH");
    static char buf[MAXW * 1024];
    snprintf(buf, sizeof buf, "%s", e ? e : "");
    for (char *t = strtok(buf, ":"); t && ndirs < MAXW; t = strtok(NULL, ":"))
        snprintf(dirs[ndirs++], sizeof dirs[0], "%s", t);
}

static int alive(int w)
{
    struct stat st;
    return w >= 0 && stat(dirs[w], &st) == 0 && S_ISDIR(st.st_mode);
}

static int attached(int w)
{
    for (int i = 0; i < natt; i++)
        if (att[i] == w)
            return 1;
    return 0;
}

static int dev(void) { return alive(cur) && attached(cur) ? cur : -1; }

static int ident(int w, const char *key, char *out, int n)
{
    char p[PATH_MAX + 32], line[256];
    snprintf(p, sizeof p, "%s/SYSTEM/identity.txt", dirs[w]);
    FILE *f = fopen(p, "r");
    int found = 0;
    size_t k = strlen(key);
    while (f && !found && fgets(line, sizeof line, f))
        if (!strncmp(line, key, k) && line[k] == '=')
        {
            line[strcspn(line, "\r\n")] = 0;
            snprintf(out, n, "%.*s", n - 1, line + k + 1);
            found = 1;
        }
    if (f)
        fclose(f);
    return found;
}

static void walk(const char *root, const char *rel)
{
    char p[PATH_MAX], r[256];
    snprintf(p, sizeof p, "%s/%s", root, rel);
    DIR *d = opendir(p);
    struct dirent *e;
    struct stat st;
    while (d && (e = readdir(d)))
    {
        if (e->d_name[0] == '.')
            continue;
        if (snprintf(r, sizeof r, "%s%s%s", rel, *rel ? "/" : "", e->d_name) >= (int)sizeof r
            || snprintf(p, sizeof p, "%s/%s", root, r) >= (int)sizeof p || stat(p, &st))
            continue;
        if (S_ISDIR(st.st_mode))
            walk(root, r);
        else if (nfiles < MAXF)
            strcpy(files[nfiles++], r);
    }
    if (d)
        closedir(d);
}

static int cmp(const void *a, const void *b) { return strcmp(a, b); }

/* Lists the open device's files (sorted paths relative to its folder). */
static void scan(void)
{
    nfiles = 0;
    int w = dev();
    if (w < 0)
        return;
    walk(dirs[w], "");
    qsort(files, nfiles, sizeof files[0], cmp);
}

static int fid(const char *rel)
{
    unsigned h = 2166136261u;
    while (*rel)
        h = (h ^ (unsigned char)*rel++) * 16777619u;
    h &= 0x7fffffff;
    return h ? (int)h : 1;
}

static const char *base(const char *p)
{
    const char *b = strrchr(p, '/');
    return b ? b + 1 : p;
}

/* Index in files[] of the file at path (leading '/' optional), else of the first of that name. */
static int find(const char *path)
{
    while (*path == '/')
        path++;
    for (int i = 0; i < nfiles; i++)
        if (!strcasecmp(files[i], path))
            return i;
    for (int i = 0; i < nfiles; i++)
        if (!strcasecmp(base(files[i]), base(path)))
            return i;
    return -1;
}

static int byid(int id)
{
    for (int i = 0; i < nfiles; i++)
        if (fid(files[i]) == id)
            return i;
    return -1;
}

static void full(char *out, int i) { snprintf(out, PATH_MAX, "%.1023s/%.255s", dirs[cur], files[i]); }

static int copy(const char *from, const char *to)
{
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    char buf[65536];
    size_t n;
    int ok = out != NULL;
    while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0)
        ok = fwrite(buf, 1, n, out) == n;
    if (in)
        fclose(in);
    if (out && fclose(out))
        ok = 0;
    return ok ? 1 : -1;
}

static int open_dev(int w)
{
    cur = w;
    return dev() >= 0 ? 1 : 0;
}

int watch_stub_plug(void)
{
    load();
    for (int w = 0; w < ndirs; w++)
        if (!attached(w))
        {
            att[natt++] = w;
            return w;
        }
    return -1;
}

int watch_stub_unplug(void)
{
    if (natt == 0)
        return -1;
    int w = att[--natt];
    if (cur == w)
        cur = -1;
    return w;
}

void LibMTPInit(void) { load(); }

int getDeviceById(const char *devid)
{
    char id[16];
    for (int i = natt - 1; i >= 0; i--)
        if (alive(att[i]) && ident(att[i], "storage_id", id, sizeof id) && devid && !strcmp(id, devid))
            return open_dev(att[i]);
    return 0;
}

/* "" opens the most recently plugged watch; otherwise devid is a storage id, as getDeviceById. */
int getDevice(const char *devid)
{
    if (devid && *devid)
        return getDeviceById(devid);
    for (int i = natt - 1; i >= 0; i--)
        if (alive(att[i]))
            return open_dev(att[i]);
    cur = -1;
    return 0;
}

int getNumberOfDevices(void)
{
    int n = 0;
    for (int i = 0; i < natt; i++)
        n += alive(att[i]);
    return n;
}

/* Opens the index-th plugged watch (in plug order); devid is not used. */
int getDeviceInfoAtIndex(int index, const char *devid)
{
    for (int i = 0; i < natt; i++)
        if (alive(att[i]) && index-- == 0)
            return open_dev(att[i]);
    return 0;
}

int LetGoDevice(void)
{
    cur = -1;
    return 1;
}

unsigned int getBusNumber(void) { return 20; }

int getDevNum(void) { return cur >= 0 ? 3 + cur : -1; }

/* Writes the 6-byte storage id into the caller's 6-byte buffer. */
int getStorageID(void *value)
{
    char id[16];
    if (dev() < 0 || !ident(cur, "storage_id", id, sizeof id))
        return 0;
    memset(value, ' ', 6);
    memcpy(value, id, strlen(id) < 6 ? strlen(id) : 6);
    return 1;
}

int getIDForFile(const char *to)
{
    scan();
    int i = to ? find(to) : -1;
    return i < 0 ? -1 : fid(files[i]);
}

/* argv[1] is the id of the file on the watch (argv[0] repeats it), argv[2] the local destination. */
int gettimexfile_command(int argc, char **argv)
{
    char p[PATH_MAX];
    if (argc < 3)
        return -1;
    scan();
    int i = byid(atoi(argv[1]));
    if (i < 0)
        return -1;
    full(p, i);
    return copy(p, argv[2]);
}

static int install_firmware(const char *from)
{
    char p[PATH_MAX], line[128];
    int major, minor, build;
    FILE *f = fopen(from, "rb");
    int ok = f && fgets(line, sizeof line, f) && sscanf(line, "CYNOVEX FIRMWARE %d.%d.%d", &major, &minor, &build) == 3;
    if (f)
        fclose(f);
    scan();
    int i = find("/SYSTEM/m087.set");
    if (!ok || i < 0)
        return -1;
    full(p, i);
    int size = g_GetSettingsSize();
    unsigned char *keep = malloc(size), *img = malloc(size);
    g_GetSettingsBinary(keep); /* the program's own loaded settings, given back afterwards */
    ok = g_ReadSettingsFromFile(p) == 0;
    if (ok)
    {
        g_Set_settings_version_firmware_major(major);
        g_Set_settings_version_firmware_minor(minor);
        g_Set_settings_version_firmware_build(build);
        g_GetSettingsBinary(img);
        int crc = crc32(0, img, size - 4); /* the last 4 bytes are the image's CRC-32 */
        memcpy(img + size - 4, &crc, 4);
        f = fopen(p, "wb");
        ok = f && fwrite(img, 1, size, f) == (size_t)size;
        if (f)
            fclose(f);
    }
    g_ReadSettingsBinary(keep, size);
    free(keep);
    free(img);
    return ok ? 1 : -1;
}

/* Copies the local file from into folder to on the watch (replacing the file of that name where
   the watch keeps it); to == "UPDATE" installs firmware. */
int sendtimexfile_function(const char *from, const char *to)
{
    char p[PATH_MAX], rel[256];
    struct stat st;
    if (dev() < 0 || !from || !to || stat(from, &st) || !S_ISREG(st.st_mode))
        return -1;
    while (*to == '/')
        to++;
    if (!strcmp(to, "UPDATE"))
        return install_firmware(from);
    snprintf(rel, sizeof rel, "%s%s%s", to, *to ? "/" : "", base(from));
    scan();
    int i = find(rel);
    if (i >= 0)
        full(p, i);
    else
    {
        snprintf(p, sizeof p, "%s/%s", dirs[cur], to);
        mkdir(p, 0755);
        snprintf(p, sizeof p, "%s/%s", dirs[cur], rel);
    }
    return copy(from, p);
}

int deleteMtpFile(const char *to_path)
{
    char p[PATH_MAX];
    scan();
    int i = to_path ? find(to_path) : -1;
    if (i < 0)
        return -1;
    full(p, i);
    return remove(p) ? -1 : 1;
}
