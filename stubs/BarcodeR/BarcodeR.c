/*
 * Stand-in for the vendor's BarcodeR.dll, as BarcodeTool/src/BarcodeR.cs imports it.
 * Only the functions that BarcodeTool calls are here; the reading itself is done by libzbar,
 * on the image loaded with libstb and turned into 8-bit grey (Y800).
 *
 * Each fSetRead* switch turns the matching zbar symbology on or off, except:
 *   - Code 11 and Industrial 2 of 5: zbar has no decoder for them, so these switches are refused
 *     (return 0) and such codes are not read;
 *   - Code 39 extended: zbar reads it as raw Code 39, so it is read while either Code 39 switch is on.
 * The register code is always refused (this stand-in knows no valid code); scanning works anyway.
 * Marshaling: a C# bool arrives and leaves as an int 0/1; strings are UTF-8; a returned string
 * is freed by the caller with free(), so each call returns a fresh copy.
 */
#include <stdlib.h>
#include <string.h>
#include <stb_image.h>
#include <zbar.h>

typedef struct {
    zbar_image_scanner_t *scanner;
    int code39, code39ext;
    int count;
    char **codes;
} Reader;

static void clear_codes(Reader *r)
{
    for (int i = 0; i < r->count; i++)
        free(r->codes[i]);
    free(r->codes);
    r->codes = NULL;
    r->count = 0;
}

static int set_read(Reader *r, zbar_symbol_type_t sym, int on)
{
    return zbar_image_scanner_set_config(r->scanner, sym, ZBAR_CFG_ENABLE, on != 0) == 0;
}

/* A new reader reads nothing until its switches are set. */
void *fCreateReaderInstance(void)
{
    Reader *r = calloc(1, sizeof(Reader));
    r->scanner = zbar_image_scanner_create();
    zbar_image_scanner_set_config(r->scanner, ZBAR_NONE, ZBAR_CFG_ENABLE, 0);
    return r;
}

void fDestroyReaderInstance(void *hReader)
{
    Reader *r = hReader;
    clear_codes(r);
    zbar_image_scanner_destroy(r->scanner);
    free(r);
}

int fSetRegisterCode(void *hReader, const char *Code)
{
    (void)hReader; (void)Code;
    return 0;
}

/* zbar finds skewed codes without such a setting: taken and ignored. */
int fSetSkewTolerance(void *hReader, int NewValue)
{
    (void)hReader; (void)NewValue;
    return 1;
}

int fSetReadCodabar(void *h, int v)  { return set_read(h, ZBAR_CODABAR, v); }
int fSetReadCode128(void *h, int v)  { return set_read(h, ZBAR_CODE128, v); }
int fSetReadCode25Interleaved(void *h, int v) { return set_read(h, ZBAR_I25, v); }
int fSetReadCode93(void *h, int v)   { return set_read(h, ZBAR_CODE93, v); }
int fSetReadEAN13(void *h, int v)    { return set_read(h, ZBAR_EAN13, v); }
int fSetReadEAN8(void *h, int v)     { return set_read(h, ZBAR_EAN8, v); }
int fSetReadUPCA(void *h, int v)     { return set_read(h, ZBAR_UPCA, v); }
int fSetReadUPCE(void *h, int v)     { return set_read(h, ZBAR_UPCE, v); }
int fSetReadCode11(void *h, int v)   { (void)h; (void)v; return 0; }
int fSetReadCode25Industrial(void *h, int v) { (void)h; (void)v; return 0; }

int fSetReadCode39(void *h, int v)
{
    Reader *r = h;
    r->code39 = v != 0;
    return set_read(r, ZBAR_CODE39, r->code39 || r->code39ext);
}

int fSetReadCode39Extended(void *h, int v)
{
    Reader *r = h;
    r->code39ext = v != 0;
    return set_read(r, ZBAR_CODE39, r->code39 || r->code39ext);
}

/* Returns how many codes were found, or -1 when the file cannot be read as an image. */
int fScanBarcodeFromFile(void *hReader, const char *Filename)
{
    Reader *r = hReader;
    int width, height, channels;
    clear_codes(r);
    unsigned char *grey = stbi_load(Filename, &width, &height, &channels, 1);
    if (!grey)
        return -1;

    zbar_image_t *image = zbar_image_create();
    zbar_image_set_format(image, zbar_fourcc('Y', '8', '0', '0'));
    zbar_image_set_size(image, width, height);
    zbar_image_set_data(image, grey, (unsigned long)width * height, NULL);
    int found = zbar_scan_image(r->scanner, image);
    if (found > 0) {
        r->codes = malloc(found * sizeof(char *));
        for (const zbar_symbol_t *s = zbar_image_first_symbol(image); s && r->count < found;
             s = zbar_symbol_next(s))
            r->codes[r->count++] = strdup(zbar_symbol_get_data(s));
    }
    zbar_image_destroy(image);
    stbi_image_free(grey);
    return found < 0 ? -1 : r->count;
}

/* A fresh copy of the nIndex-th code of the last scan (NULL past the end). */
char *fGetBarcodeString(void *hReader, int nIndex)
{
    Reader *r = hReader;
    if (nIndex < 0 || nIndex >= r->count)
        return NULL;
    return strdup(r->codes[nIndex]);
}
