/*
 * Stand-in for CppEmbIkeEngineGui.dll, the measuring engine of the device (camera, laser, compass,
 * GPS) that the engine control (002) hosts. There is no device here, so it takes its readings
 * from a text file the user writes, named by the environment variable ALVATIX_ENGINE_READINGS:
 * one "Key=Value" a line (UTF-8; blank lines and lines starting with '#' are skipped). Every key
 * becomes an element of the captured data, except GpsStatus, whose value ("fix,pdop,quality") is
 * the GPS status message. The file is read at each shot.
 *
 * Keys (as the capture view sends them): Return in the viewfinder takes a shot (a blank
 * placeholder JPEG at the image template, ",DATE," and ",TIME," filled as yyyyMMdd and HHmmss),
 * then reports capturing 1 (reviewing); Return while reviewing reports 2 (saving), hands the
 * captured data to measurement complete and reports 0 (viewfinder); Apps while reviewing drops
 * the shot and reports 0. In LocalPoint mode Return takes no photo: it reports 2, hands the
 * captured data to the GPS average callback and reports 0. Keys do nothing in low power mode or
 * before a mode is set. A missing or unreadable readings file, or an image that cannot be
 * written, is reported through the error callback. Strings go out, and come in, as UTF-16.
 */
#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define READINGS_VARIABLE "ALVATIX_ENGINE_READINGS"
#define GPS_STATUS_KEY "GpsStatus"
#define VK_RETURN 0x0D
#define VK_APPS 0x5D

enum { VIEWFINDER = 0, REVIEWING = 1, SAVING = 2 };

typedef void (*MeasurementCompleteCallback)(const uint16_t *capturedData);
typedef void (*ErrorCallback)(const uint16_t *message, short isFatal);
typedef void (*CapturingCallback)(short isCapturing);
typedef void (*MessageCallback)(const uint16_t *message);

static struct {
    intptr_t handle;
    int initialized;
    int lowPower;
    int state;
    char *mode;
    char *imageTemplate;
    int recordings;
    char *imagePath;            /* the shot under review */
    char *capturedData;
    MeasurementCompleteCallback onMeasurementComplete;
    ErrorCallback onError;
    CapturingCallback onCapturing;
    MessageCallback onGpsData;
    MessageCallback onGpsAveData;
} engine;

static intptr_t lastHandle = 0x1000;

/* ---- UTF-16 <-> UTF-8 ---- */

static char *utf8_from_utf16(const uint16_t *s)
{
    size_t n = 0, i;
    char *out, *p;
    if (s == NULL)
        return NULL;
    while (s[n] != 0)
        n++;
    out = p = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) {
            *p++ = (char)c;
        } else if (c < 0x800) {
            *p++ = (char)(0xC0 | c >> 6);
            *p++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *p++ = (char)(0xE0 | c >> 12);
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xF0 | c >> 18);
            *p++ = (char)(0x80 | (c >> 12 & 0x3F));
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return out;
}

static uint16_t *utf16_from_utf8(const char *s)
{
    size_t n = strlen(s), i = 0, k = 0;
    uint16_t *out = malloc((n + 1) * sizeof(uint16_t));
    while (i < n) {
        unsigned char b = (unsigned char)s[i++];
        uint32_t c = b;
        int extra = 0;
        if (b >= 0xF0) { c = b & 0x07; extra = 3; }
        else if (b >= 0xE0) { c = b & 0x0F; extra = 2; }
        else if (b >= 0xC0) { c = b & 0x1F; extra = 1; }
        else if (b >= 0x80) { c = 0xFFFD; }
        while (extra-- > 0 && i < n && ((unsigned char)s[i] & 0xC0) == 0x80)
            c = c << 6 | ((unsigned char)s[i++] & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            out[k++] = (uint16_t)(0xD800 | c >> 10);
            out[k++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        } else {
            out[k++] = (uint16_t)c;
        }
    }
    out[k] = 0;
    return out;
}

/* ---- Events to managed code ---- */

static void send_capturing(short state)
{
    engine.state = state;
    if (engine.onCapturing != NULL)
        engine.onCapturing(state);
}

static void send_message(MessageCallback callback, const char *text)
{
    uint16_t *wide;
    if (callback == NULL)
        return;
    wide = utf16_from_utf8(text);
    callback(wide);
    free(wide);
}

static void send_measurement(const char *capturedData)
{
    uint16_t *wide;
    if (engine.onMeasurementComplete == NULL)
        return;
    wide = utf16_from_utf8(capturedData);
    engine.onMeasurementComplete(wide);
    free(wide);
}

static void send_error(const char *format, ...)
{
    char text[1024];
    uint16_t *wide;
    va_list args;
    va_start(args, format);
    vsnprintf(text, sizeof text, format, args);
    va_end(args);
    if (engine.onError == NULL)
        return;
    wide = utf16_from_utf8(text);
    engine.onError(wide, 0);
    free(wide);
}

/* ---- Readings ---- */

static void put_escaped(FILE *out, const char *text)
{
    for (; *text != 0; text++) {
        if (*text == '&') fputs("&amp;", out);
        else if (*text == '<') fputs("&lt;", out);
        else if (*text == '>') fputs("&gt;", out);
        else fputc(*text, out);
    }
}

static void put_element(FILE *out, const char *key, const char *value)
{
    fprintf(out, "<%s>", key);
    put_escaped(out, value);
    fprintf(out, "</%s>", key);
}

static char *trim(char *text)
{
    char *end;
    while (*text == ' ' || *text == '\t')
        text++;
    end = text + strlen(text);
    while (end > text && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n'))
        *--end = 0;
    return text;
}

/* An element name: a letter or '_', then letters, digits or '_'. */
static int is_key(const char *key)
{
    const char *p;
    if (!(*key == '_' || (*key >= 'A' && *key <= 'Z') || (*key >= 'a' && *key <= 'z')))
        return 0;
    for (p = key; *p != 0; p++)
        if (!(*p == '_' || (*p >= 'A' && *p <= 'Z') || (*p >= 'a' && *p <= 'z') || (*p >= '0' && *p <= '9')))
            return 0;
    return 1;
}

/* Writes each reading of the file into out as an element; the GPS status goes to *gpsStatus.
   Returns 0, or -1 after reporting the fault through the error callback. */
static int take_readings(FILE *out, char **gpsStatus)
{
    const char *path = getenv(READINGS_VARIABLE);
    FILE *file;
    char *line = NULL;
    size_t size = 0;
    int number = 0, result = 0;

    if (path == NULL || *path == 0) {
        send_error("No readings: the environment variable %s names no readings file.", READINGS_VARIABLE);
        return -1;
    }
    file = fopen(path, "r");
    if (file == NULL) {
        send_error("Cannot read the readings file %s: %s", path, strerror(errno));
        return -1;
    }
    while (getline(&line, &size, file) != -1) {
        char *text = trim(line), *equals, *key;
        number++;
        if (*text == 0 || *text == '#')
            continue;
        equals = strchr(text, '=');
        if (equals != NULL)
            *equals = 0;
        key = trim(text);
        if (equals == NULL || !is_key(key)) {
            send_error("Readings file %s, line %d: expected Key=Value.", path, number);
            result = -1;
            break;
        }
        if (strcmp(key, GPS_STATUS_KEY) == 0) {
            free(*gpsStatus);
            *gpsStatus = strdup(trim(equals + 1));
        } else {
            put_element(out, key, trim(equals + 1));
        }
    }
    if (result == 0 && ferror(file)) {
        send_error("Cannot read the readings file %s: %s", path, strerror(errno));
        result = -1;
    }
    free(line);
    fclose(file);
    return result;
}

/* ---- The shot ---- */

/* Replaces every marker in text with value; returns a new string. */
static char *replace_all(const char *text, const char *marker, const char *value)
{
    size_t markerLength = strlen(marker), valueLength = strlen(value), count = 0;
    const char *p;
    char *out, *q;
    for (p = strstr(text, marker); p != NULL; p = strstr(p + markerLength, marker))
        count++;
    out = q = malloc(strlen(text) + count * valueLength + 1);
    while ((p = strstr(text, marker)) != NULL) {
        memcpy(q, text, (size_t)(p - text));
        q += p - text;
        memcpy(q, value, valueLength);
        q += valueLength;
        text = p + markerLength;
    }
    strcpy(q, text);
    return out;
}

/* A blank (mid grey) 320 x 240 baseline JPEG: one grey component, one Huffman code of one bit in
   each table, so each of the 40 x 30 blocks (DC difference 0, then end of block) is two 0 bits. */
static int write_blank_jpeg(const char *path)
{
    enum { width = 320, height = 240 };
    static const unsigned char jfif[] = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 'J', 'F', 'I', 'F', 0x00,
                                          0x01, 0x01, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00 };
    static const unsigned char huffman[] = { 0xFF, 0xC4, 0x00, 0x14, 0x00, 0x01, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00,
                                             0xFF, 0xC4, 0x00, 0x14, 0x10, 0x01, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00 };
    static const unsigned char scan[] = { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00 };
    unsigned char frame[] = { 0xFF, 0xC0, 0x00, 0x0B, 0x08, (unsigned char)(height >> 8), (unsigned char)height,
                              (unsigned char)(width >> 8), (unsigned char)width, 0x01, 0x01, 0x11, 0x00 };
    long bytes = width / 8 * (height / 8) * 2 / 8, i;
    int ok;
    FILE *file = fopen(path, "wb");
    if (file == NULL)
        return -1;
    fwrite(jfif, 1, sizeof jfif, file);
    fwrite((const unsigned char[]){ 0xFF, 0xDB, 0x00, 0x43, 0x00 }, 1, 5, file);
    for (i = 0; i < 64; i++)
        fputc(1, file);
    fwrite(frame, 1, sizeof frame, file);
    fwrite(huffman, 1, sizeof huffman, file);
    fwrite(scan, 1, sizeof scan, file);
    for (i = 0; i < bytes; i++)
        fputc(0, file);
    fwrite((const unsigned char[]){ 0xFF, 0xD9 }, 1, 2, file);
    ok = !ferror(file);
    return fclose(file) == 0 && ok ? 0 : -1;
}

static void drop_shot(void)
{
    if (engine.imagePath != NULL)
        remove(engine.imagePath);
    free(engine.imagePath);
    free(engine.capturedData);
    engine.imagePath = NULL;
    engine.capturedData = NULL;
}

/* Builds the captured data (date and time of now, the image name if any, the readings);
   NULL after a fault was reported. */
static char *capture(const struct tm *now, const char *imageFilename, char **gpsStatus)
{
    char *data = NULL;
    size_t size = 0;
    FILE *out = open_memstream(&data, &size);
    int result;
    fprintf(out, "<ikeCapturedData><Year>%d</Year><Month>%d</Month><Day>%d</Day>"
                 "<Hour>%d</Hour><Minute>%d</Minute><Second>%d</Second>",
            now->tm_year + 1900, now->tm_mon + 1, now->tm_mday, now->tm_hour, now->tm_min, now->tm_sec);
    if (imageFilename != NULL)
        put_element(out, "ImageFilename", imageFilename);
    result = take_readings(out, gpsStatus);
    fputs("</ikeCapturedData>", out);
    fclose(out);
    if (result != 0) {
        free(data);
        return NULL;
    }
    return data;
}

static void take_shot(void)
{
    time_t clock = time(NULL);
    struct tm now;
    char date[16], timeOfDay[16], *withDate, *name, *path, *gpsStatus = NULL, *data, *p;
    const char *bareName;

    localtime_r(&clock, &now);
    if (engine.imageTemplate == NULL) {
        send_error("No image file name was set for the %s mode.", engine.mode);
        return;
    }
    strftime(date, sizeof date, "%Y%m%d", &now);
    strftime(timeOfDay, sizeof timeOfDay, "%H%M%S", &now);
    withDate = replace_all(engine.imageTemplate, ",DATE,", date);
    name = replace_all(withDate, ",TIME,", timeOfDay);
    free(withDate);
    bareName = name;
    for (p = name; *p != 0; p++)
        if (*p == '\\' || *p == '/')
            bareName = p + 1;

    data = capture(&now, bareName, &gpsStatus);
    if (data == NULL) {
        free(name);
        free(gpsStatus);
        return;
    }
    /* The device's paths use backslashes. */
    path = strdup(name);
    for (p = path; *p != 0; p++)
        if (*p == '\\')
            *p = '/';
    free(name);
    if (write_blank_jpeg(path) != 0) {
        send_error("Cannot write the image %s: %s", path, strerror(errno));
        free(path);
        free(data);
        free(gpsStatus);
        return;
    }
    engine.imagePath = path;
    engine.capturedData = data;
    if (gpsStatus != NULL)
        send_message(engine.onGpsData, gpsStatus);
    free(gpsStatus);
    send_capturing(REVIEWING);
}

/* Callbacks may call back into the engine (a new setMode while saving), so the shot is taken out
   of the engine before they run. */
static void save_shot(void)
{
    char *data = engine.capturedData;
    free(engine.imagePath);
    engine.imagePath = NULL;
    engine.capturedData = NULL;
    send_capturing(SAVING);
    send_measurement(data);
    free(data);
    send_capturing(VIEWFINDER);
}

static void take_local_point(void)
{
    time_t clock = time(NULL);
    struct tm now;
    char *gpsStatus = NULL, *data;

    localtime_r(&clock, &now);
    data = capture(&now, NULL, &gpsStatus);
    if (data == NULL) {
        free(gpsStatus);
        return;
    }
    send_capturing(SAVING);
    if (gpsStatus != NULL)
        send_message(engine.onGpsData, gpsStatus);
    free(gpsStatus);
    send_message(engine.onGpsAveData, data);
    free(data);
    send_capturing(VIEWFINDER);
}

/* ---- Entry points ---- */

void *createZenvibexEngineGuiControl(void *hwndParent, int left, int top, int right, int bottom)
{
    (void)hwndParent;
    (void)left;
    (void)top;
    (void)right;
    (void)bottom;
    drop_shot();
    free(engine.mode);
    free(engine.imageTemplate);
    memset(&engine, 0, sizeof engine);
    engine.lowPower = 1;
    engine.handle = ++lastHandle;
    return (void *)engine.handle;
}

int destroyZenvibexEngineGuiControl(void)
{
    int existed = engine.handle != 0;
    drop_shot();
    engine.handle = 0;
    engine.lowPower = 1;
    engine.onMeasurementComplete = NULL;
    engine.onError = NULL;
    engine.onCapturing = NULL;
    engine.onGpsData = NULL;
    engine.onGpsAveData = NULL;
    return existed;
}

void initializeZenvibexEngineGui(void)
{
    engine.initialized = 1;
}

int deinitializeZenvibexEngineGui(uint64_t timeout)
{
    int wasInitialized = engine.initialized;
    (void)timeout;
    drop_shot();
    engine.initialized = 0;
    engine.lowPower = 1;
    return wasInitialized;
}

void setMode(const uint16_t *mode, const uint16_t *fileTemplate)
{
    drop_shot();
    free(engine.mode);
    free(engine.imageTemplate);
    engine.mode = utf8_from_utf16(mode);
    engine.imageTemplate = utf8_from_utf16(fileTemplate);
    engine.state = VIEWFINDER;
    engine.lowPower = 0;
}

void setLocalPointOptions(int recordings)
{
    engine.recordings = recordings;
}

void enterLowPowerMode(void)
{
    engine.lowPower = 1;
}

void handleHardwareKeyPress(uint16_t key)
{
    if (engine.lowPower || engine.mode == NULL)
        return;
    if (key == VK_RETURN && engine.state == VIEWFINDER) {
        if (strcmp(engine.mode, "LocalPoint") == 0)
            take_local_point();
        else
            take_shot();
    } else if (key == VK_RETURN && engine.state == REVIEWING) {
        save_shot();
    } else if (key == VK_APPS && engine.state == REVIEWING) {
        drop_shot();
        send_capturing(VIEWFINDER);
    }
}

void registerMeasurementCompleteCallback(MeasurementCompleteCallback callback) { engine.onMeasurementComplete = callback; }
void registerErrorCallback(ErrorCallback callback) { engine.onError = callback; }
void registerCapturingCallback(CapturingCallback callback) { engine.onCapturing = callback; }
void registerGpsDataCallback(MessageCallback callback) { engine.onGpsData = callback; }
void registerGpsAveDataCallback(MessageCallback callback) { engine.onGpsAveData = callback; }
