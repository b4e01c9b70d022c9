/*
 * Stand-in for l8_video_player.dll, the native video player library that L8VideoPlayer
 * (L8VideoPlayer.External) imports. It is not the real player and decodes no camera archive
 * format: it plays plain image files so that the library's callers can run.
 *
 * - l8_video_player_open(dir, clbk): every sub-folder of dir is one archive (sorted by name;
 *   name = folder name, created_time = folder mtime in seconds, size = bytes of its files).
 * - An archive's frames are the binary PPM files (P6, maxval 255) in its folder, in name order.
 * - l8_video_player_play(index, fps, &frames) sets frames to the frame count and hands each
 *   frame to clbk(LN_RET_OK, frame index, RGB bytes, width, height) from a player thread, fps
 *   frames a second; after the last frame it calls clbk(LN_RET_EOF, count, NULL, 0, 0).
 * - stop, pause, resume, seek (begin, end, offset from the current frame) and set_fps act on
 *   that thread; close stops it and forgets the archives.
 */
#include <dirent.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

enum { LN_RET_OK, LN_RET_ERR, LN_RET_NO_MEM, LN_RET_INVAL, LN_RET_NAVAIL, LN_RET_EOF };
enum { SEEK_BEGIN, SEEK_END_, SEEK_OFFSET };

/* LN_VIDEO_ARCHIVE_S of External.cs (sequential layout) */
typedef struct {
    int32_t index;
    char name[32];
    int64_t created_time;
    uint32_t size;
} archive_t;

typedef void (*frame_clbk_t)(int status, int frame_idx, const void *frame, int width, int height);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static char *root;
static frame_clbk_t clbk;
static char **archives;          /* archive folder names */
static int archives_count, next_archive;
static char **frames;            /* frame file paths of the playing archive */
static int frames_count, position, fps = 25, paused, stopping, playing;
static pthread_t player;

static int by_name(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* Sorted names in dir; dirs_only picks sub-folders, otherwise regular files. */
static char **list_dir(const char *dir, int dirs_only, int *count)
{
    DIR *d = opendir(dir);
    char **names = NULL, path[4096];
    struct dirent *e;
    struct stat st;
    *count = 0;
    if (!d)
        return NULL;
    while ((e = readdir(d))) {
        if (e->d_name[0] == '.')
            continue;
        snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
        if (stat(path, &st) || (dirs_only ? !S_ISDIR(st.st_mode) : !S_ISREG(st.st_mode)))
            continue;
        names = realloc(names, (*count + 1) * sizeof *names);
        names[(*count)++] = strdup(e->d_name);
    }
    closedir(d);
    qsort(names, *count, sizeof *names, by_name);
    return names;
}

static void free_list(char **names, int count)
{
    for (int i = 0; i < count; i++)
        free(names[i]);
    free(names);
}

static int fill_archive(int index, archive_t *arch)
{
    char dir[4096], path[8192];
    struct stat st;
    int n;
    if (!arch || index >= archives_count)
        return LN_RET_EOF;
    snprintf(dir, sizeof dir, "%s/%s", root, archives[index]);
    memset(arch, 0, sizeof *arch);
    arch->index = index;
    snprintf(arch->name, sizeof arch->name, "%s", archives[index]);
    if (!stat(dir, &st))
        arch->created_time = st.st_mtime;
    char **files = list_dir(dir, 0, &n);
    for (int i = 0; i < n; i++) {
        snprintf(path, sizeof path, "%s/%s", dir, files[i]);
        if (!stat(path, &st))
            arch->size += (uint32_t)st.st_size;
    }
    free_list(files, n);
    return LN_RET_OK;
}

/* Reads a P6 PPM with maxval 255; returns its RGB bytes or NULL. */
static unsigned char *read_ppm(const char *path, int *w, int *h)
{
    FILE *f = fopen(path, "rb");
    unsigned char *rgb = NULL;
    int max;
    if (!f)
        return NULL;
    if (fscanf(f, "P6 %d %d %d", w, h, &max) == 3 && max == 255 && *w > 0 && *h > 0 && fgetc(f) != EOF) {
        size_t len = (size_t)*w * *h * 3;
        rgb = malloc(len);
        if (fread(rgb, 1, len, f) != len) {
            free(rgb);
            rgb = NULL;
        }
    }
    fclose(f);
    return rgb;
}

static void *play_thread(void *arg)
{
    (void)arg;
    pthread_mutex_lock(&lock);
    while (!stopping && position < frames_count) {
        if (paused) {
            pthread_cond_wait(&wake, &lock);
            continue;
        }
        int idx = position++, w = 0, h = 0, delay = 1000 / (fps > 0 ? fps : 1);
        char *path = strdup(frames[idx]);
        pthread_mutex_unlock(&lock);
        unsigned char *rgb = read_ppm(path, &w, &h);
        free(path);
        clbk(rgb ? LN_RET_OK : LN_RET_ERR, idx, rgb, w, h);
        free(rgb);
        struct timespec ts;
        clock_gettime(CLOCK_REALTIME, &ts);
        ts.tv_sec += delay / 1000;
        ts.tv_nsec += (delay % 1000) * 1000000L;
        if (ts.tv_nsec >= 1000000000L) {
            ts.tv_sec++;
            ts.tv_nsec -= 1000000000L;
        }
        pthread_mutex_lock(&lock);
        if (!stopping)
            pthread_cond_timedwait(&wake, &lock, &ts);
    }
    int ended = !stopping, count = frames_count;
    pthread_mutex_unlock(&lock);
    if (ended)
        clbk(LN_RET_EOF, count, NULL, 0, 0);
    return NULL;
}

int l8_video_player_stop(void)
{
    pthread_mutex_lock(&lock);
    int was_playing = playing;
    stopping = 1;
    playing = 0;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    if (was_playing)
        pthread_join(player, NULL);
    pthread_mutex_lock(&lock);
    free_list(frames, frames_count);
    frames = NULL;
    frames_count = position = paused = stopping = 0;
    pthread_mutex_unlock(&lock);
    return was_playing ? LN_RET_OK : LN_RET_NAVAIL;
}

int l8_video_player_close(void)
{
    l8_video_player_stop();
    pthread_mutex_lock(&lock);
    free_list(archives, archives_count);
    archives = NULL;
    archives_count = next_archive = 0;
    free(root);
    root = NULL;
    clbk = NULL;
    pthread_mutex_unlock(&lock);
    return LN_RET_OK;
}

int l8_video_player_open(const char *dirpath, frame_clbk_t frame_clbk)
{
    DIR *d;
    if (!dirpath || !frame_clbk)
        return LN_RET_INVAL;
    l8_video_player_close();
    if (!(d = opendir(dirpath)))
        return LN_RET_ERR;
    closedir(d);
    pthread_mutex_lock(&lock);
    root = strdup(dirpath);
    clbk = frame_clbk;
    archives = list_dir(dirpath, 1, &archives_count);
    pthread_mutex_unlock(&lock);
    return LN_RET_OK;
}

int l8_video_player_get_archive_first(archive_t *arch)
{
    pthread_mutex_lock(&lock);
    next_archive = 0;
    int ret = fill_archive(next_archive++, arch);
    pthread_mutex_unlock(&lock);
    return ret;
}

int l8_video_player_get_archive_next(archive_t *arch)
{
    pthread_mutex_lock(&lock);
    int ret = fill_archive(next_archive++, arch);
    pthread_mutex_unlock(&lock);
    return ret;
}

int l8_video_player_play(int arch_index, int new_fps, int *frames_out)
{
    char dir[4096], path[8192];
    int n;
    if (!root || arch_index < 0 || arch_index >= archives_count || new_fps <= 0)
        return LN_RET_INVAL;
    l8_video_player_stop();
    snprintf(dir, sizeof dir, "%s/%s", root, archives[arch_index]);
    char **files = list_dir(dir, 0, &n);
    pthread_mutex_lock(&lock);
    frames = malloc((n ? n : 1) * sizeof *frames);
    for (int i = 0; i < n; i++) {
        snprintf(path, sizeof path, "%s/%s", dir, files[i]);
        int w, h;
        unsigned char *rgb = read_ppm(path, &w, &h);
        if (rgb)
            frames[frames_count++] = strdup(path);
        free(rgb);
    }
    free_list(files, n);
    if (frames_out)
        *frames_out = frames_count;
    fps = new_fps;
    playing = 1;
    pthread_create(&player, NULL, play_thread, NULL);
    pthread_mutex_unlock(&lock);
    return LN_RET_OK;
}

static int set_paused(int value)
{
    pthread_mutex_lock(&lock);
    int ret = playing ? LN_RET_OK : LN_RET_NAVAIL;
    paused = value;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    return ret;
}

int l8_video_player_pause(void) { return set_paused(1); }

int l8_video_player_resume(void) { return set_paused(0); }

int l8_video_player_seek(int type, int offset)
{
    pthread_mutex_lock(&lock);
    int ret = playing ? LN_RET_OK : LN_RET_NAVAIL, pos = position;
    if (type == SEEK_BEGIN)
        pos = offset;
    else if (type == SEEK_END_)
        pos = frames_count - 1 - offset;
    else if (type == SEEK_OFFSET)
        pos += offset;
    else
        ret = LN_RET_INVAL;
    if (ret == LN_RET_OK)
        position = pos < 0 ? 0 : pos > frames_count ? frames_count : pos;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    return ret;
}

int l8_video_player_set_fps(int new_fps)
{
    if (new_fps <= 0)
        return LN_RET_INVAL;
    pthread_mutex_lock(&lock);
    fps = new_fps;
    pthread_mutex_unlock(&lock);
    return LN_RET_OK;
}

void l8_trace_init(void) {}
