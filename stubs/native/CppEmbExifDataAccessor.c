/*
 * Stand-in for CppEmbExifDataAccessor.dll, the maker's native EXIF helper behind part 001.
 * It keeps one image's EXIF data and hands the work on to libexif: Initialize reads the JPEG's
 * EXIF (APP1) segment, the getters read the tag an ExifTag value names (GPS tags 0x0000-0x001e in
 * the GPS IFD, the others in IFD0 or the EXIF IFD), setExifTagAscii changes text tags in memory,
 * and saveExifDataToFile writes the EXIF segment back into the JPEG. Strings cross as UTF-16, as
 * on the device; text tags are stored as UTF-8, UserComment with its character code, and
 * MakerNote is read as cameras store it (UNDEFINED), as text up to its first NUL. Failures
 * return false and leave the part's error codes (or the system's) in errno for GetLastWin32Error.
 */
#include <errno.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <libexif/exif-data.h>

#define ERROR_EXIF_FIELD_NOT_FOUND          0x20000001
#define ERROR_EXIF_CONTROL_NOT_INITIALIZED  0x20000002
#define ERROR_EXIF_FIELD_NOT_SUPPORTED      0x20000003
#define ERROR_EXIF_DATA_TOO_LARGE           0x20000004
#define HOST_UTF16 (__BYTE_ORDER__ == __ORDER_LITTLE_ENDIAN__ ? "UTF-16LE" : "UTF-16BE")

static ExifData *exifData;
static char *imagePath;

static const unsigned char exifHeader[6] = { 'E', 'x', 'i', 'f', 0, 0 };
static const char asciiCode[8] = { 'A', 'S', 'C', 'I', 'I', 0, 0, 0 };
static const char unicodeCode[8] = { 'U', 'N', 'I', 'C', 'O', 'D', 'E', 0 };

/* Converts as much of in as fits into out; returns the bytes written. */
static size_t convert(const char *to, const char *from, const void *in, size_t inSize, void *out, size_t outSize)
{
    char *source = (char *)in, *target = out;
    iconv_t cd = iconv_open(to, from);
    if (cd == (iconv_t)-1) return 0;
    iconv(cd, &source, &inSize, &target, &outSize);
    iconv_close(cd);
    return target - (char *)out;
}

static int fail(int code)
{
    errno = code;
    return 0;
}

static unsigned char *readFile(const char *path, size_t *size)
{
    FILE *f = fopen(path, "rb");
    unsigned char *buffer = NULL;
    long length;
    if (!f) return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (length = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0
            && (buffer = malloc(length ? length : 1)) && fread(buffer, 1, length, f) == (size_t)length) {
        *size = length;
    } else {
        free(buffer);
        buffer = NULL;
    }
    fclose(f);
    return buffer;
}

/* Finds the JPEG's EXIF segment (marker through payload); *at is where one belongs when none. */
static int findExifSegment(const unsigned char *jpeg, size_t size, size_t *at, size_t *length)
{
    size_t i = 2;
    *at = 2;
    *length = 0;
    while (i + 4 <= size && jpeg[i] == 0xFF && jpeg[i + 1] != 0xDA) {
        size_t segment = 2 + (jpeg[i + 2] << 8 | jpeg[i + 3]);
        if (jpeg[i + 1] == 0xE1 && i + 10 <= size && memcmp(jpeg + i + 4, exifHeader, 6) == 0 && i + segment <= size) {
            *at = i;
            *length = segment;
            return 1;
        }
        if (jpeg[i + 1] == 0xE0 && i == 2) *at = i + segment; /* after a leading JFIF APP0 */
        i += segment;
    }
    return 0;
}

/* GPS tags live in the GPS IFD; the others where the EXIF standard records them. */
static ExifIfd ifdOf(ExifTag tag)
{
    if (tag <= EXIF_TAG_GPS_DIFFERENTIAL) return EXIF_IFD_GPS;
    if (exif_tag_get_name_in_ifd(tag, EXIF_IFD_0)) return EXIF_IFD_0;
    if (exif_tag_get_name_in_ifd(tag, EXIF_IFD_EXIF)) return EXIF_IFD_EXIF;
    return EXIF_IFD_COUNT;
}

/* The tag's entry, or NULL with errno set. */
static ExifEntry *entryOf(ExifTag tag, ExifFormat format)
{
    ExifIfd ifd = ifdOf(tag);
    ExifEntry *entry;
    if (!exifData) return fail(ERROR_EXIF_CONTROL_NOT_INITIALIZED), NULL;
    entry = ifd < EXIF_IFD_COUNT ? exif_content_get_entry(exifData->ifd[ifd], tag) : NULL;
    if (!entry) return fail(ERROR_EXIF_FIELD_NOT_FOUND), NULL;
    if (entry->format != format || !entry->components) return fail(ERROR_EXIF_FIELD_NOT_SUPPORTED), NULL;
    return entry;
}

void Deinitialize(void)
{
    if (exifData) exif_data_unref(exifData);
    free(imagePath);
    exifData = NULL;
    imagePath = NULL;
}

void Initialize(const uint16_t *filename)
{
    size_t length = 0, size, at, segment;
    unsigned char *jpeg;
    Deinitialize();
    while (filename[length]) length++;
    imagePath = calloc(length * 3 + 1, 1);
    convert("UTF-8", HOST_UTF16, filename, length * 2, imagePath, length * 3);
    for (char *c = imagePath; *c; c++) if (*c == '\\') *c = '/'; /* device paths use backslashes */
    jpeg = readFile(imagePath, &size);
    if (!jpeg || size < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8) {
        int error = jpeg ? EINVAL : errno;
        free(jpeg);
        Deinitialize();
        errno = error;
        return;
    }
    exifData = exif_data_new();
    /* Keep every tag as it is: no unknown tags dropped, no mandatory tags added. */
    exif_data_unset_option(exifData, EXIF_DATA_OPTION_IGNORE_UNKNOWN_TAGS);
    exif_data_unset_option(exifData, EXIF_DATA_OPTION_FOLLOW_SPECIFICATION);
    if (findExifSegment(jpeg, size, &at, &segment)) exif_data_load_data(exifData, jpeg + at + 4, segment - 4);
    free(jpeg);
}

int Initialized(void)
{
    return exifData != NULL;
}

int getGPSVersionIDCPP(unsigned char *version)
{
    ExifEntry *entry = entryOf(EXIF_TAG_GPS_VERSION_ID, EXIF_FORMAT_BYTE);
    if (!entry) return 0;
    memcpy(version, entry->data, entry->components < 4 ? entry->components : 4);
    return 1;
}

int getExifTagAscii(ExifTag tag, uint16_t *value, int size)
{
    ExifEntry *entry = entryOf(tag, tag == EXIF_TAG_USER_COMMENT || tag == EXIF_TAG_MAKER_NOTE ? EXIF_FORMAT_UNDEFINED : EXIF_FORMAT_ASCII);
    size_t written, room = size > 0 ? (size - 1) * 2 : 0;
    if (!entry) return 0;
    if (tag != EXIF_TAG_USER_COMMENT) {
        written = convert(HOST_UTF16, "UTF-8", entry->data, strnlen((char *)entry->data, entry->size), value, room);
    } else if (entry->size >= 8 && memcmp(entry->data, unicodeCode, 8) == 0) {
        const char *order = exif_data_get_byte_order(exifData) == EXIF_BYTE_ORDER_INTEL ? "UTF-16LE" : "UTF-16BE";
        written = convert(HOST_UTF16, order, entry->data + 8, (entry->size - 8) & ~1u, value, room);
    } else if (entry->size >= 8 && (memcmp(entry->data, asciiCode, 8) == 0 || memcmp(entry->data, "\0\0\0\0\0\0\0\0", 8) == 0)) {
        written = convert(HOST_UTF16, "UTF-8", entry->data + 8, strnlen((char *)entry->data + 8, entry->size - 8), value, room);
    } else {
        return fail(ERROR_EXIF_FIELD_NOT_SUPPORTED);
    }
    if (size > 0) value[written / 2] = 0;
    return 1;
}

/* Rationals as one decimal number: a single value, or degrees (hours), minutes and seconds. */
int getGPSDoubleTypeTagData(ExifTag tag, double *value)
{
    ExifEntry *entry = entryOf(tag, EXIF_FORMAT_RATIONAL);
    double scale = 1;
    if (!entry) return 0;
    *value = 0;
    for (unsigned long i = 0; i < entry->components && i < 3; i++, scale *= 60) {
        ExifRational r = exif_get_rational(entry->data + 8 * i, exif_data_get_byte_order(exifData));
        if (r.denominator) *value += (double)r.numerator / r.denominator / scale;
    }
    return 1;
}

int getExifTagGpsByte(ExifTag tag, unsigned char *value)
{
    ExifEntry *entry = entryOf(tag, EXIF_FORMAT_BYTE);
    if (!entry) return 0;
    *value = entry->data[0];
    return 1;
}

int getExifTagGpsTimestamp(ExifTag tag, unsigned int *hours, unsigned int *minutes, double *seconds)
{
    ExifEntry *entry = entryOf(tag, EXIF_FORMAT_RATIONAL);
    double parts[3];
    if (!entry) return 0;
    if (entry->components != 3) return fail(ERROR_EXIF_FIELD_NOT_SUPPORTED);
    for (int i = 0; i < 3; i++) {
        ExifRational r = exif_get_rational(entry->data + 8 * i, exif_data_get_byte_order(exifData));
        parts[i] = r.denominator ? (double)r.numerator / r.denominator : 0;
    }
    *hours = (unsigned int)parts[0];
    *minutes = (unsigned int)parts[1];
    *seconds = parts[2];
    return 1;
}

int getExifTagGpsShort(ExifTag tag, unsigned short *value)
{
    ExifEntry *entry = entryOf(tag, EXIF_FORMAT_SHORT);
    if (!entry) return 0;
    *value = exif_get_short(entry->data, exif_data_get_byte_order(exifData));
    return 1;
}

/* Text tags take UTF-8; UserComment takes the ASCII code, or UNICODE when the text needs it. */
int setExifTagAscii(ExifTag tag, const uint16_t *value, int size)
{
    ExifIfd ifd = ifdOf(tag);
    ExifEntry *entry;
    unsigned char *data;
    size_t length = 0;
    int unicode = 0, created = 0;
    if (!exifData) return fail(ERROR_EXIF_CONTROL_NOT_INITIALIZED);
    if (ifd == EXIF_IFD_COUNT) return fail(ERROR_EXIF_FIELD_NOT_SUPPORTED);
    entry = exif_content_get_entry(exifData->ifd[ifd], tag);
    if (!entry) {
        entry = exif_entry_new();
        exif_content_add_entry(exifData->ifd[ifd], entry);
        exif_entry_unref(entry);
        exif_entry_initialize(entry, tag);
        created = 1;
    }
    if (entry->format != (tag == EXIF_TAG_USER_COMMENT ? EXIF_FORMAT_UNDEFINED : EXIF_FORMAT_ASCII)) {
        if (created) exif_content_remove_entry(exifData->ifd[ifd], entry);
        return fail(ERROR_EXIF_FIELD_NOT_SUPPORTED);
    }
    for (int i = 0; i < size; i++) unicode |= value[i] > 0x7F;
    data = calloc(8 + size * 3 + 1, 1);
    if (tag != EXIF_TAG_USER_COMMENT) {
        length = convert("UTF-8", HOST_UTF16, value, size * 2, data, size * 3) + 1;
    } else if (unicode) {
        const char *order = exif_data_get_byte_order(exifData) == EXIF_BYTE_ORDER_INTEL ? "UTF-16LE" : "UTF-16BE";
        memcpy(data, unicodeCode, 8);
        length = 8 + convert(order, HOST_UTF16, value, size * 2, data + 8, size * 2);
    } else {
        memcpy(data, asciiCode, 8);
        length = 8 + convert("UTF-8", HOST_UTF16, value, size * 2, data + 8, size);
    }
    free(entry->data);
    entry->data = data;
    entry->size = entry->components = length;
    return 1;
}

int saveExifDataToFile(void)
{
    unsigned char *exif = NULL, *jpeg;
    unsigned int exifSize = 0;
    size_t size, at, segment;
    FILE *f;
    int ok;
    if (!exifData) return fail(ERROR_EXIF_CONTROL_NOT_INITIALIZED);
    exif_data_save_data(exifData, &exif, &exifSize);
    if (!exif) return fail(ENOMEM);
    if (exifSize + 2 > 0xFFFF) {
        free(exif);
        return fail(ERROR_EXIF_DATA_TOO_LARGE);
    }
    if (!(jpeg = readFile(imagePath, &size))) {
        int error = errno;
        free(exif);
        return fail(error);
    }
    findExifSegment(jpeg, size, &at, &segment);
    unsigned char marker[4] = { 0xFF, 0xE1, (exifSize + 2) >> 8, (exifSize + 2) & 0xFF };
    ok = (f = fopen(imagePath, "wb")) != NULL
        && fwrite(jpeg, 1, at, f) == at
        && fwrite(marker, 1, 4, f) == 4
        && fwrite(exif, 1, exifSize, f) == exifSize
        && fwrite(jpeg + at + segment, 1, size - at - segment, f) == size - at - segment;
    if (f && fclose(f) != 0) ok = 0;
    free(exif);
    free(jpeg);
    return ok;
}
