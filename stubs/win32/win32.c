/*
 * Stand-in for the Win32 calls that ImageSaver's screen capture makes (user32, gdi32, kernel32),
 * for machines without Windows. It is a plain stand-in for a host and its screen: it has no real
 * windows, and every window's device context reads as one plain colour, WINDOW_COLOUR. Its memory
 * device contexts and DIB sections are real memory, sized from the BITMAPINFOHEADER handed in
 * (rows padded to 4 bytes, 16-bit pixels as 5-5-5, 24 as BGR, 32 as BGRX); BitBlt copies the
 * window's rectangle into the DIB selected in the destination, and RtlMoveMemory copies bytes.
 * CardTestLibrary.dll.config beside it maps the three Windows libraries to it under Mono.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define WINDOW_COLOUR 0x3060C0u /* 0xRRGGBB */
#define SRCCOPY 0x00CC0020u

enum kind { WINDOW_DC, MEMORY_DC, BITMAP };

struct object
{
    enum kind kind;
    struct object *selected; /* a memory DC's bitmap */
    int32_t width, height;   /* a bitmap's size; a negative height is a top-down DIB */
    int bit_count, stride;
    unsigned char *pixels;
};

/* The one window of this screen, and the 1x1 bitmap that a new memory DC holds. */
static int screen_window;
static struct object stock_bitmap = { BITMAP, NULL, 1, 1, 1, 4, NULL };

static struct object *make(enum kind kind)
{
    struct object *object = calloc(1, sizeof *object);
    if (object)
        object->kind = kind;
    return object;
}

void *GetCapture(void)
{
    return &screen_window;
}

void *GetDC(void *window)
{
    return make(WINDOW_DC);
}

int ReleaseDC(void *window, struct object *dc)
{
    if (!dc || dc->kind != WINDOW_DC)
        return 0;
    free(dc);
    return 1;
}

void *CreateCompatibleDC(struct object *dc)
{
    struct object *memory = make(MEMORY_DC);
    if (memory)
        memory->selected = &stock_bitmap;
    return memory;
}

int DeleteDC(struct object *dc)
{
    if (!dc || dc->kind != MEMORY_DC)
        return 0;
    free(dc);
    return 1;
}

int DeleteObject(struct object *bitmap)
{
    if (!bitmap || bitmap->kind != BITMAP || bitmap == &stock_bitmap)
        return 0;
    free(bitmap->pixels);
    free(bitmap);
    return 1;
}

void *SelectObject(struct object *dc, struct object *bitmap)
{
    if (!dc || dc->kind != MEMORY_DC || !bitmap || bitmap->kind != BITMAP)
        return NULL;
    struct object *old = dc->selected;
    dc->selected = bitmap;
    return old;
}

void *CreateDIBSection(void *dc, const unsigned char *info, uint32_t usage, void **bits,
                       void *section, uint32_t offset)
{
    int32_t width, height;
    uint16_t bit_count;
    memcpy(&width, info + 4, 4);
    memcpy(&height, info + 8, 4);
    memcpy(&bit_count, info + 14, 2);
    *bits = NULL;
    if (width <= 0 || height == 0 || (bit_count != 16 && bit_count != 24 && bit_count != 32))
        return NULL;

    struct object *bitmap = make(BITMAP);
    if (!bitmap)
        return NULL;
    bitmap->width = width;
    bitmap->height = height;
    bitmap->bit_count = bit_count;
    bitmap->stride = (width * bit_count + 31) / 32 * 4;
    bitmap->pixels = calloc((size_t)bitmap->stride * abs(height), 1);
    if (!bitmap->pixels)
    {
        free(bitmap);
        return NULL;
    }
    *bits = bitmap->pixels;
    return bitmap;
}

static void put_pixel(struct object *bitmap, int x, int y, uint32_t rgb)
{
    int row = bitmap->height > 0 ? bitmap->height - 1 - y : y;
    unsigned char *pixel = bitmap->pixels + row * bitmap->stride + x * (bitmap->bit_count / 8);
    unsigned red = rgb >> 16 & 0xFF, green = rgb >> 8 & 0xFF, blue = rgb & 0xFF;
    if (bitmap->bit_count == 16)
    {
        uint16_t dot = (red >> 3) << 10 | (green >> 3) << 5 | blue >> 3;
        memcpy(pixel, &dot, 2);
        return;
    }
    pixel[0] = blue;
    pixel[1] = green;
    pixel[2] = red;
}

int BitBlt(struct object *dest, int x, int y, int width, int height, struct object *source,
           int source_x, int source_y, uint32_t operation)
{
    struct object *bitmap = dest && dest->kind == MEMORY_DC ? dest->selected : NULL;
    if (!bitmap || bitmap == &stock_bitmap || !source || source->kind != WINDOW_DC
        || operation != SRCCOPY)
        return 0;
    for (int row = y < 0 ? 0 : y; row < y + height && row < abs(bitmap->height); row++)
        for (int column = x < 0 ? 0 : x; column < x + width && column < bitmap->width; column++)
            put_pixel(bitmap, column, row, WINDOW_COLOUR);
    return 1;
}

void RtlMoveMemory(void *destination, const void *source, int length)
{
    memmove(destination, source, length);
}
