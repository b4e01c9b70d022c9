/*
 * Stand-in for pjsip_lib.dll, the native SIP phone wrapper that pjsipLibCS
 * (pjsipLibCS.External.EntryPoints) imports. No SIP network or sound card is behind it: it keeps
 * lines, calls and audio devices in memory and answers through the callbacks given to
 * ln_pjsip_start, on a worker thread of its own, as a phone would. Callbacks are never called
 * from inside an export.
 *
 * - Start refuses a second start (1), a missing callback or max_calls < 1 (3), and, when
 *   PJSIP_LIB_NO_AUDIO is set, answers 420006 (no audio device): the list is then empty.
 * - Lines: register_line gives ids from 1 and reports the registration through
 *   on_line_registered: 200 "OK" with LN_TRUE, or, when PJSIP_LIB_PASSWORD is set and the
 *   line's password differs, 401 "Unauthorized" with LN_FALSE (the line stays, unregistered).
 *   With the local account enabled, line 0 is it. unregister_line reports nothing.
 * - Calls: the call id is the slot, 0 .. max_calls - 1. make_call on an existing line takes a
 *   sip: or sips: URI; the far side answers after 200 ms (on_call_started, clip = the URI's
 *   user part). answer_call on a ringing incoming call starts it (on_call_started) or refuses it
 *   (on_call_not_accepted). hangup_call ends a call: on_call_not_accepted while an incoming call
 *   rings, on_call_ends otherwise. transfer_call hands a started call away and ends it here.
 * - Far side, through files the worker looks for every 100 ms and deletes once read:
 *   PJSIP_LIB_RING_FILE: an incoming call from the number in its first line rings on the last
 *   registered line (else on the local account); PJSIP_LIB_HANGUP_FILE: the far side ends the
 *   newest call (a ringing one is not accepted; with "elsewhere" in the file it was completed
 *   elsewhere); PJSIP_LIB_DTMF_IN_FILE: its tones arrive on the newest started call,
 *   50 ms apart (on_incoming_dtmf).
 * - DTMF sent on a started call is played after its delay and one gap per tone, then appended
 *   to the file PJSIP_LIB_DTMF_FILE as a line "<call id> <tones>", and the done callback runs.
 *   Tones of a call that has ended meanwhile are dropped.
 * - Audio: device 0 "Stand-in microphone" (record), 1 "Stand-in speaker" (playback),
 *   2 "Stand-in ringer" (playback, the ringing device). lookup_audio_device matches the device
 *   name; the driver name is ignored. Volumes take 0..1. No video window: its getters answer
 *   LN_RET_NAVAIL.
 * - The DTMF message codecs use a framing of this stand-in's own (the wrapper's is not known).
 *   A tone's value is 0-9 for '0'-'9', 10-13 for 'A'-'D', 14 for '*', 15 for '#'.
 *   CPC frame: start tone ('*', or 'C' for Kone), the message (tones, at least one), one check
 *   tone whose value is the sum of the message's values mod 16, and '#'. Decoding refuses
 *   another start, a missing '#', a tone out of the set or a wrong check.
 *   P100 packet: tones, at least four, the last two being decimal digits that give the sum of
 *   the values of all tones before them mod 100; p100_validate_msg checks exactly that.
 * - The constant sets are fixed values of this stand-in (see the getters below).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

/* ELnRet, ELnBool */
enum { LN_RET_OK, LN_RET_ERR, LN_RET_NO_MEM, LN_RET_INVAL, LN_RET_NAVAIL, LN_RET_CRC_FAILED = 7 };
enum { LN_FALSE, LN_TRUE };

#define NO_AUDIO_DEVICE 420006
#define MAX_LINES 16
#define MAX_CALLS 32
#define TEXT_LEN 128
#define PEER_ANSWER_MS 200
#define DTMF_IN_GAP_MS 50

typedef void (*incoming_call_t)(int line_id, int call_id, const char *clip);
typedef void (*call_started_t)(int line_id, int call_id, const char *clip);
typedef void (*incoming_dtmf_t)(int line_id, int call_id, char digit);
typedef void (*call_ends_t)(int line_id, int call_id, int completed_elsewhere);
typedef void (*line_registered_t)(int line_id, const char *state, int code, int result);
typedef void (*incoming_message_t)(int call_id, const char *from, const char *to, const char *text);
typedef void (*video_window_t)(int call_id, void *window);
typedef void (*dtmf_done_t)(int call_id);

typedef struct { char *p_logs_dir; uint32_t max_log_files_count, max_log_files_size; } log_cfg_t;
typedef struct { int32_t idx; char name[128]; uint32_t input_count, output_count; } audio_device_t;
typedef struct { int32_t start_sleep_ms; } dtmf_constants_t;
typedef struct { double char_delay, char_timeout, cmd_timeout; int32_t msg_delay_ms, max_errors,
                 serial_nr_offset, serial_nr_offset_ext;
                 char req_id_cmd[16], id_ans[16], req_alarm[16], alarm_ans[16], ack_cmd[16],
                      ack_ack[16]; } cpc_constants_t;
typedef struct { double char_delay, char_timeout; int32_t start_tone_timeout_ms, msg_delay_ms,
                 max_errors; char start_cmd[16], ack_cmd[16], rpt_cmd[16]; } p100_constants_t;
typedef struct { int32_t char_delay_ms, char_pause_ms; char pause_char; char alarm_cmd[128],
                 outgoing_cmd[128]; } custom_constants_t;

enum { E_REGISTERED, E_INCOMING, E_STARTED, E_PEER_ANSWER, E_ENDS, E_NOT_ACCEPTED, E_DTMF_OUT,
       E_DTMF_IN };
enum { C_FREE, C_RINGING_IN, C_CALLING_OUT, C_STARTED };

typedef struct event {
    struct event *next;
    int type, line, call, code, flag;
    int64_t due;
    char text[TEXT_LEN];
    dtmf_done_t done;
} event_t;

typedef struct { int used, registered; } line_t;
typedef struct { int state, line; unsigned serial; char number[TEXT_LEN]; } call_t;

static const audio_device_t devices[] = {
    {0, "Stand-in microphone", 1, 0},
    {1, "Stand-in speaker", 0, 1},
    {2, "Stand-in ringer", 0, 1},
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static int started, generation, max_calls, local_account;
static line_t lines[MAX_LINES + 1];
static call_t calls[MAX_CALLS];
static unsigned call_serial;
static event_t *events;
static int rec_device, play_device = 1, ring_device = 2, ringing_test;
static float mic_volume = 1, speaker_volume = 1;
static int video_x, video_y, video_w, video_h;

static incoming_call_t on_incoming_call;
static call_started_t on_call_started;
static incoming_dtmf_t on_incoming_dtmf;
static call_ends_t on_call_ends, on_call_not_accepted;
static line_registered_t on_line_registered;

static int64_t now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int64_t)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

static int device_count(void)
{
    const char *no_audio = getenv("PJSIP_LIB_NO_AUDIO");
    return no_audio && *no_audio ? 0 : (int)(sizeof devices / sizeof *devices);
}

/* ---- events; the caller holds the lock ---- */

/* Queued in due order; events due at the same time keep the order they were queued in. */
static event_t *queue(int type, int line, int call, int delay_ms, const char *text)
{
    event_t *e = calloc(1, sizeof *e), **at = &events;
    e->type = type;
    e->line = line;
    e->call = call;
    e->due = now_ms() + delay_ms;
    if (text)
        snprintf(e->text, sizeof e->text, "%s", text);
    while (*at && (*at)->due <= e->due)
        at = &(*at)->next;
    e->next = *at;
    *at = e;
    pthread_cond_signal(&wake);
    return e;
}

/* Drops what the far side or the tone player still had pending for a call that ends. */
static void drop_pending(int call)
{
    for (event_t **at = &events; *at;) {
        event_t *e = *at;
        if (e->call == call && (e->type == E_PEER_ANSWER || e->type == E_DTMF_OUT || e->type == E_DTMF_IN)) {
            *at = e->next;
            free(e);
        } else {
            at = &e->next;
        }
    }
}

static void end_call(int call, int completed_elsewhere)
{
    event_t *e = queue(calls[call].state == C_RINGING_IN ? E_NOT_ACCEPTED : E_ENDS, calls[call].line, call, 0, NULL);
    e->flag = completed_elsewhere;
    drop_pending(call);
    calls[call].state = C_FREE;
}

static int new_call(int line, int state, const char *number)
{
    for (int i = 0; i < max_calls; i++)
        if (calls[i].state == C_FREE) {
            calls[i].state = state;
            calls[i].line = line;
            calls[i].serial = ++call_serial;
            snprintf(calls[i].number, sizeof calls[i].number, "%s", number);
            return i;
        }
    return -1;
}

/* The newest call in one of the states given (a mask of 1 << state), or -1. */
static int newest_call(int states)
{
    int found = -1;
    for (int i = 0; i < max_calls; i++)
        if (calls[i].state != C_FREE && (states & 1 << calls[i].state)
            && (found < 0 || calls[i].serial > calls[found].serial))
            found = i;
    return found;
}

static int valid_call(int call, int state)
{
    return started && call >= 0 && call < max_calls && calls[call].state != C_FREE
           && (!state || calls[call].state == state);
}

static int valid_line(int line)
{
    return started && line >= 0 && line <= MAX_LINES && lines[line].used;
}

/* ---- far side: files the worker reads ---- */

/* Reads the first line of the file named by the variable and deletes the file; 0 when none. */
static int take_file(const char *variable, char *text, size_t size)
{
    const char *path = getenv(variable);
    FILE *f = path && *path ? fopen(path, "r") : NULL;
    if (!f)
        return 0;
    if (!fgets(text, (int)size, f))
        *text = 0;
    fclose(f);
    unlink(path);
    text[strcspn(text, "\r\n")] = 0;
    return 1;
}

static void poll_far_side(void)
{
    char text[TEXT_LEN];
    if (take_file("PJSIP_LIB_RING_FILE", text, sizeof text)) {
        int line = -1;
        for (int i = 1; i <= MAX_LINES; i++)
            if (lines[i].used && lines[i].registered)
                line = i;
        if (line < 0 && local_account)
            line = 0;
        int call = line < 0 ? -1 : new_call(line, C_RINGING_IN, text);
        if (call >= 0)
            queue(E_INCOMING, line, call, 0, text);
    }
    if (take_file("PJSIP_LIB_HANGUP_FILE", text, sizeof text)) {
        int call = newest_call(1 << C_RINGING_IN | 1 << C_CALLING_OUT | 1 << C_STARTED);
        if (call >= 0)
            end_call(call, calls[call].state == C_RINGING_IN && strstr(text, "elsewhere"));
    }
    if (take_file("PJSIP_LIB_DTMF_IN_FILE", text, sizeof text)) {
        int call = newest_call(1 << C_STARTED);
        for (int i = 0; call >= 0 && text[i]; i++) {
            event_t *e = queue(E_DTMF_IN, calls[call].line, call, i * DTMF_IN_GAP_MS, NULL);
            e->code = text[i];
        }
    }
}

/* ---- worker ---- */

static void record_tones(int call, const char *tones)
{
    const char *path = getenv("PJSIP_LIB_DTMF_FILE");
    FILE *f = path && *path ? fopen(path, "a") : NULL;
    if (f) {
        fprintf(f, "%d %s\n", call, tones);
        fclose(f);
    }
}

static void *work(void *arg)
{
    int my_generation = (int)(intptr_t)arg;
    pthread_mutex_lock(&lock);
    while (started && generation == my_generation) {
        poll_far_side();
        event_t *e = events;
        if (!e || e->due > now_ms()) {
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
        events = e->next;
        if (e->type == E_PEER_ANSWER) {
            calls[e->call].state = C_STARTED;
            e->type = E_STARTED;
        }
        pthread_mutex_unlock(&lock);
        switch (e->type) {
        case E_REGISTERED: on_line_registered(e->line, e->text, e->code, e->flag); break;
        case E_INCOMING: on_incoming_call(e->line, e->call, e->text); break;
        case E_STARTED: on_call_started(e->line, e->call, e->text); break;
        case E_ENDS: on_call_ends(e->line, e->call, e->flag); break;
        case E_NOT_ACCEPTED: on_call_not_accepted(e->line, e->call, e->flag); break;
        case E_DTMF_IN: on_incoming_dtmf(e->line, e->call, (char)e->code); break;
        case E_DTMF_OUT:
            record_tones(e->call, e->text);
            if (e->done)
                e->done(e->call);
            break;
        }
        free(e);
        pthread_mutex_lock(&lock);
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

/* ---- exports: library ---- */

void ln_pjsip_init(const log_cfg_t *log_cfg)
{
    (void)log_cfg;
}

int ln_pjsip_stop(void);

void ln_pjsip_exit(void)
{
    ln_pjsip_stop();
}

int ln_pjsip_register_thread(void)
{
    return LN_RET_OK;
}

void ln_pjsip_free_pp(void **ptr)
{
    if (ptr) {
        free(*ptr);
        *ptr = NULL;
    }
}

int ln_pjsip_start(int local_port, int calls_max, const char *user_agent, int transport_type,
                   int rtp_type, int rtp_port, const char *cert_file, int enable_local_account,
                   int enable_video, incoming_call_t incoming_call, call_started_t call_started,
                   incoming_dtmf_t incoming_dtmf, call_ends_t call_ends, line_registered_t line_registered,
                   call_ends_t call_not_accepted, incoming_message_t incoming_message,
                   video_window_t video_window)
{
    (void)local_port; (void)user_agent; (void)transport_type; (void)rtp_type; (void)rtp_port;
    (void)cert_file; (void)enable_video;
    if (!incoming_call || !call_started || !incoming_dtmf || !call_ends || !line_registered
        || !call_not_accepted || !incoming_message || !video_window || calls_max < 1)
        return LN_RET_INVAL;
    if (!device_count())
        return NO_AUDIO_DEVICE;
    pthread_mutex_lock(&lock);
    if (started) {
        pthread_mutex_unlock(&lock);
        return LN_RET_ERR;
    }
    on_incoming_call = incoming_call;
    on_call_started = call_started;
    on_incoming_dtmf = incoming_dtmf;
    on_call_ends = call_ends;
    on_line_registered = line_registered;
    on_call_not_accepted = call_not_accepted;
    max_calls = calls_max < MAX_CALLS ? calls_max : MAX_CALLS;
    memset(lines, 0, sizeof lines);
    memset(calls, 0, sizeof calls);
    local_account = enable_local_account == LN_TRUE;
    lines[0].used = local_account;
    pthread_t worker;
    started = !pthread_create(&worker, NULL, work, (void *)(intptr_t)++generation);
    if (started)
        pthread_detach(worker);
    pthread_mutex_unlock(&lock);
    return started ? LN_RET_OK : LN_RET_ERR;
}

/* The worker is not joined (a callback in progress may be waiting on the caller's thread): it
   sees the new generation and ends by itself. */
int ln_pjsip_stop(void)
{
    pthread_mutex_lock(&lock);
    int was = started;
    started = 0;
    generation++;
    while (events) {
        event_t *e = events;
        events = e->next;
        free(e);
    }
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    return was ? LN_RET_OK : LN_RET_ERR;
}

/* ---- exports: lines and calls ---- */

int ln_pjsip_register_line(const char *sip_server, const char *domain, const char *registrar,
                           const char *user, const char *auth_name, const char *password,
                           int reg_timeout, int *line_id)
{
    (void)sip_server; (void)domain; (void)registrar; (void)user; (void)auth_name; (void)reg_timeout;
    const char *wanted = getenv("PJSIP_LIB_PASSWORD");
    pthread_mutex_lock(&lock);
    int ret = started ? LN_RET_NAVAIL : LN_RET_ERR;
    for (int i = 1; started && i <= MAX_LINES; i++)
        if (!lines[i].used) {
            int ok = !wanted || (password && strcmp(wanted, password) == 0);
            lines[i].used = 1;
            lines[i].registered = ok;
            event_t *e = queue(E_REGISTERED, i, -1, 0, ok ? "OK" : "Unauthorized");
            e->code = ok ? 200 : 401;
            e->flag = ok ? LN_TRUE : LN_FALSE;
            *line_id = i;
            ret = LN_RET_OK;
            break;
        }
    pthread_mutex_unlock(&lock);
    return ret;
}

int ln_pjsip_unregister_line(int line_id)
{
    pthread_mutex_lock(&lock);
    int ok = line_id > 0 && valid_line(line_id);
    if (ok)
        lines[line_id].used = lines[line_id].registered = 0;
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

/* The user part of a sip: or sips: URI, or NULL when the text is no such URI. */
static const char *uri_user(const char *uri, char *user, size_t size)
{
    if (!uri || (strncmp(uri, "sip:", 4) && strncmp(uri, "sips:", 5)))
        return NULL;
    uri += uri[3] == ':' ? 4 : 5;
    size_t len = strcspn(uri, "@;>");
    if (!len || len >= size)
        return NULL;
    memcpy(user, uri, len);
    user[len] = 0;
    return user;
}

int ln_pjsip_make_uri(const char *domain, const char *phone_number, char **uri, int tls)
{
    if (!phone_number || !*phone_number || !uri)
        return LN_RET_INVAL;
    size_t size = strlen(phone_number) + (domain ? strlen(domain) : 0) + 32;
    *uri = malloc(size);
    if (domain && *domain)
        snprintf(*uri, size, "sip:%s@%s%s", phone_number, domain, tls == LN_TRUE ? ";transport=tls" : "");
    else
        snprintf(*uri, size, "sip:%s%s", phone_number, tls == LN_TRUE ? ";transport=tls" : "");
    return LN_RET_OK;
}

int ln_pjsip_make_call(int line_id, const char *uri, int *call_id)
{
    char user[TEXT_LEN];
    if (!uri_user(uri, user, sizeof user))
        return LN_RET_INVAL;
    pthread_mutex_lock(&lock);
    int ret = LN_RET_INVAL;
    if (valid_line(line_id)) {
        int call = new_call(line_id, C_CALLING_OUT, user);
        ret = call < 0 ? LN_RET_NAVAIL : LN_RET_OK;
        if (call >= 0) {
            queue(E_PEER_ANSWER, line_id, call, PEER_ANSWER_MS, user);
            *call_id = call;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int ln_pjsip_answer_call(int call_id, int answer)
{
    pthread_mutex_lock(&lock);
    int ok = valid_call(call_id, C_RINGING_IN);
    if (ok && answer == LN_TRUE) {
        calls[call_id].state = C_STARTED;
        queue(E_STARTED, calls[call_id].line, call_id, 0, calls[call_id].number);
    } else if (ok) {
        end_call(call_id, 0);
    }
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

int ln_pjsip_hangup_call(int call_id)
{
    pthread_mutex_lock(&lock);
    int ok = valid_call(call_id, 0);
    if (ok)
        end_call(call_id, 0);
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

int ln_pjsip_transfer_call(int call_id, const char *uri)
{
    char user[TEXT_LEN];
    pthread_mutex_lock(&lock);
    int ok = valid_call(call_id, C_STARTED) && uri_user(uri, user, sizeof user);
    if (ok)
        end_call(call_id, 0);
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

int ln_pjsip_call_is_busy(int call_id)
{
    pthread_mutex_lock(&lock);
    int busy = valid_call(call_id, 0);
    pthread_mutex_unlock(&lock);
    return busy ? LN_RET_OK : LN_RET_ERR;
}

int ln_pjsip_send_sms(int line_id, const char *uri, const char *text)
{
    char user[TEXT_LEN];
    pthread_mutex_lock(&lock);
    int ok = valid_line(line_id) && uri_user(uri, user, sizeof user) && text;
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

/* ---- exports: DTMF ---- */

static int tone_value(char c)
{
    if (c >= '0' && c <= '9')
        return c - '0';
    if (c >= 'A' && c <= 'D')
        return c - 'A' + 10;
    return c == '*' ? 14 : c == '#' ? 15 : -1;
}

static int valid_tones(const char *tones)
{
    if (!tones || !*tones)
        return 0;
    for (; *tones; tones++)
        if (tone_value(*tones) < 0)
            return 0;
    return 1;
}

static int send_tones(int call_id, const char *tones, int gap_ms, int delay_ms, dtmf_done_t done)
{
    if (!valid_tones(tones) || gap_ms < 0 || delay_ms < 0 || strlen(tones) >= TEXT_LEN)
        return LN_RET_INVAL;
    pthread_mutex_lock(&lock);
    int ok = valid_call(call_id, C_STARTED);
    if (ok)
        queue(E_DTMF_OUT, calls[call_id].line, call_id, delay_ms + gap_ms * (int)strlen(tones), tones)->done = done;
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

int ln_pjsip_send_dtmf(int call_id, char digit)
{
    char tones[2] = {digit, 0};
    return send_tones(call_id, tones, 0, 0, NULL);
}

int ln_pjsip_send_dtmf_digits(int call_id, const char *digits, int gap_ms, dtmf_done_t done)
{
    return send_tones(call_id, digits, gap_ms, 0, done);
}

int ln_pjsip_send_dtmf_digits_delayed(int call_id, const char *digits, int gap_ms, int delay_ms, dtmf_done_t done)
{
    return send_tones(call_id, digits, gap_ms, delay_ms, done);
}

int ln_pjsip_send_dtmf_delayed(int call_id, int delay_ms, char digit, dtmf_done_t done)
{
    char tones[2] = {digit, 0};
    return send_tones(call_id, tones, 0, delay_ms, done);
}

/* ---- exports: audio and video ---- */

static int device_is(int idx, int input)
{
    return idx >= 0 && idx < device_count() && (input ? devices[idx].input_count : devices[idx].output_count) > 0;
}

int ln_pjsip_get_audio_lines(audio_device_t **list, uint32_t *count)
{
    int n = device_count();
    *list = n ? malloc(sizeof devices) : NULL;
    if (n)
        memcpy(*list, devices, sizeof devices);
    *count = (uint32_t)n;
    return LN_RET_OK;
}

int ln_pjsip_refresh_audio_devices(uint32_t *dev_count)
{
    *dev_count = (uint32_t)device_count();
    return LN_RET_OK;
}

int ln_pjsip_lookup_audio_device(const char *driver_name, const char *device_name, int *device_id)
{
    (void)driver_name;
    for (int i = 0; device_name && i < device_count(); i++)
        if (strcmp(devices[i].name, device_name) == 0) {
            *device_id = i;
            return LN_RET_OK;
        }
    return LN_RET_NAVAIL;
}

int ln_pjsip_set_audio_devices(int input_device, int playback_device)
{
    if (!device_is(input_device, 1) || !device_is(playback_device, 0))
        return LN_RET_INVAL;
    rec_device = input_device;
    play_device = playback_device;
    return LN_RET_OK;
}

int ln_pjsip_get_audio_devices(int *input_device, int *playback_device)
{
    *input_device = rec_device;
    *playback_device = play_device;
    return LN_RET_OK;
}

int ln_pjsip_set_ringing_device(int device_id)
{
    if (!device_is(device_id, 0))
        return LN_RET_INVAL;
    ring_device = device_id;
    return LN_RET_OK;
}

void ln_pjsip_ringing_dev_test(int start)
{
    ringing_test = start;
}

int ln_pjsip_set_speaker_volume(float volume)
{
    if (volume < 0 || volume > 1)
        return LN_RET_INVAL;
    speaker_volume = volume;
    return LN_RET_OK;
}

int ln_pjsip_set_mic_volume(float volume)
{
    if (volume < 0 || volume > 1)
        return LN_RET_INVAL;
    mic_volume = volume;
    return LN_RET_OK;
}

int ln_pjsip_unmute_mic(int call_id)
{
    pthread_mutex_lock(&lock);
    int ok = valid_call(call_id, 0);
    pthread_mutex_unlock(&lock);
    return ok ? LN_RET_OK : LN_RET_INVAL;
}

int ln_pjsip_set_video_window_position(int x, int y)
{
    video_x = x;
    video_y = y;
    return LN_RET_OK;
}

int ln_pjsip_set_video_window_size(int w, int h)
{
    video_w = w;
    video_h = h;
    return LN_RET_OK;
}

int ln_pjsip_get_video_window_position(int call_id, int *x, int *y)
{
    (void)call_id; (void)x; (void)y;
    return LN_RET_NAVAIL;
}

int ln_pjsip_get_video_window_size(int call_id, intptr_t *w, intptr_t *h)
{
    (void)call_id; (void)w; (void)h;
    return LN_RET_NAVAIL;
}

/* ---- exports: constants and the message codecs ---- */

void ln_pjsip_get_dtmf_constants(dtmf_constants_t *c)
{
    c->start_sleep_ms = 1000;
}

void ln_pjsip_get_cpc_constants(cpc_constants_t *c, int antenna)
{
    memset(c, 0, sizeof *c);
    c->char_delay = 0.05;
    c->char_timeout = antenna == LN_TRUE ? 1.0 : 0.5;
    c->cmd_timeout = antenna == LN_TRUE ? 8.0 : 5.0;
    c->msg_delay_ms = 300;
    c->max_errors = 3;
    c->serial_nr_offset = 0;
    c->serial_nr_offset_ext = 2;
    strcpy(c->req_id_cmd, "10");
    strcpy(c->id_ans, "11");
    strcpy(c->req_alarm, "20");
    strcpy(c->alarm_ans, "21");
    strcpy(c->ack_cmd, "30");
    strcpy(c->ack_ack, "31");
}

void ln_pjsip_get_p100_constants(p100_constants_t *c)
{
    memset(c, 0, sizeof *c);
    c->char_delay = 0.1;
    c->char_timeout = 0.5;
    c->start_tone_timeout_ms = 3000;
    c->msg_delay_ms = 300;
    c->max_errors = 3;
    strcpy(c->start_cmd, "A");
    strcpy(c->ack_cmd, "B");
    strcpy(c->rpt_cmd, "C");
}

void ln_pjsip_get_custom_constants(custom_constants_t *c)
{
    memset(c, 0, sizeof *c);
    c->char_delay_ms = 100;
    c->char_pause_ms = 1000;
    c->pause_char = ',';
    strcpy(c->alarm_cmd, "1@E@#");
    strcpy(c->outgoing_cmd, "1");
}

static int tone_sum(const char *tones, size_t len)
{
    int sum = 0;
    for (size_t i = 0; i < len; i++)
        sum += tone_value(tones[i]);
    return sum;
}

int ln_pjsip_cpc_encode_msg(const char *msg, int kone, char **encoded)
{
    if (!valid_tones(msg))
        return LN_RET_INVAL;
    size_t len = strlen(msg);
    *encoded = malloc(len + 4);
    (*encoded)[0] = kone == LN_TRUE ? 'C' : '*';
    memcpy(*encoded + 1, msg, len);
    (*encoded)[len + 1] = "0123456789ABCD*#"[tone_sum(msg, len) % 16];
    (*encoded)[len + 2] = '#';
    (*encoded)[len + 3] = 0;
    return LN_RET_OK;
}

int ln_pjsip_cpc_decode_msg(const char *msg, int kone, char **decoded)
{
    size_t len = msg ? strlen(msg) : 0;
    if (len < 4 || !valid_tones(msg) || msg[0] != (kone == LN_TRUE ? 'C' : '*') || msg[len - 1] != '#'
        || tone_value(msg[len - 2]) != tone_sum(msg + 1, len - 3) % 16)
        return LN_RET_CRC_FAILED;
    *decoded = malloc(len - 2);
    memcpy(*decoded, msg + 1, len - 3);
    (*decoded)[len - 3] = 0;
    return LN_RET_OK;
}

int ln_pjsip_p100_validate_msg(const char *msg)
{
    size_t len = msg ? strlen(msg) : 0;
    if (len < 4 || !valid_tones(msg) || msg[len - 2] < '0' || msg[len - 2] > '9'
        || msg[len - 1] < '0' || msg[len - 1] > '9')
        return LN_FALSE;
    int check = (msg[len - 2] - '0') * 10 + msg[len - 1] - '0';
    return tone_sum(msg, len - 2) % 100 == check ? LN_TRUE : LN_FALSE;
}
