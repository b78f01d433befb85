/*
 * Stand-in for the HanuriIt sign pad driver MainDll.dll (a device), built as an ELF library under
 * that name. Its one export, GetSignData, does what the probe expects from the pad: it fills the
 * two sign-data buffers and writes the signature as SmartRPA.bmp into the current folder, then
 * returns 0. The "signature" is one pen stroke drawn along a sine curve; the messages meant for
 * the pad's screen are ignored.
 */
#include <math.h>
#include <stdio.h>
#include <string.h>

#define WIDTH 160
#define HEIGHT 80
#define POINTS 40

static void put_le(unsigned char *p, unsigned value, int bytes)
{
    for (int i = 0; i < bytes; i++)
        p[i] = (unsigned char)(value >> (8 * i));
}

static int write_bmp(const char *path, const int *xs, const int *ys)
{
    static unsigned char pixels[HEIGHT][WIDTH * 3];
    unsigned char header[54] = { 'B', 'M' };
    FILE *file;

    memset(pixels, 0xFF, sizeof pixels);
    for (int i = 1; i < POINTS; i++) {
        for (int step = 0; step <= 8; step++) {
            int x = xs[i - 1] + (xs[i] - xs[i - 1]) * step / 8;
            int y = ys[i - 1] + (ys[i] - ys[i - 1]) * step / 8;
            /* BMP rows run bottom-up. */
            memset(&pixels[HEIGHT - 1 - y][x * 3], 0, 3);
        }
    }

    put_le(header + 2, sizeof header + sizeof pixels, 4);
    put_le(header + 10, sizeof header, 4);
    put_le(header + 14, 40, 4);
    put_le(header + 18, WIDTH, 4);
    put_le(header + 22, HEIGHT, 4);
    put_le(header + 26, 1, 2);
    put_le(header + 28, 24, 2);
    put_le(header + 34, sizeof pixels, 4);
    if ((file = fopen(path, "wb")) == NULL)
        return -1;
    fwrite(header, 1, sizeof header, file);
    fwrite(pixels, 1, sizeof pixels, file);
    fclose(file);
    return 0;
}

/* org gets the pen points as "x,y;..." and hanuri the same points as hex bytes. */
int GetSignData(char *message1, char *message2, char *org_sign_data, char *hanuri_sign_data)
{
    int xs[POINTS], ys[POINTS];
    size_t org_length = 0, hanuri_length = 0;

    (void)message1;
    (void)message2;
    for (int i = 0; i < POINTS; i++) {
        xs[i] = 10 + i * (WIDTH - 20) / (POINTS - 1);
        ys[i] = HEIGHT / 2 + (int)lround(25 * sin(i / 4.0));
        org_length += sprintf(org_sign_data + org_length, "%s%d,%d", i ? ";" : "", xs[i], ys[i]);
        hanuri_length += sprintf(hanuri_sign_data + hanuri_length, "%02X%02X", xs[i], ys[i]);
    }
    return write_bmp("SmartRPA.bmp", xs, ys);
}
