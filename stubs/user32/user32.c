/*
 * Stand-in for the Windows desktop's wallpaper call (user32.dll SystemParametersInfo), so that the
 * wallpaper jobs run under Mono on Linux. For SPI_SETDESKWALLPAPER an empty value clears the
 * wallpaper and succeeds; any other value succeeds when the file can be opened for reading. The
 * wallpaper's path is written to the file named by DESKTOP_WALLPAPER when that variable is set.
 */
#include <stdio.h>
#include <stdlib.h>

#define SPI_SETDESKWALLPAPER 20

int SystemParametersInfo(unsigned int action, unsigned int param, const char *value, unsigned int flags)
{
    const char *record = getenv("DESKTOP_WALLPAPER");
    FILE *file;

    (void)param;
    (void)flags;
    if (action != SPI_SETDESKWALLPAPER || value == NULL)
        return 0;
    if (value[0] != '\0')
    {
        file = fopen(value, "rb");
        if (file == NULL)
            return 0;
        fclose(file);
    }
    if (record != NULL && (file = fopen(record, "w")) != NULL)
    {
        fputs(value, file);
        fclose(file);
    }
    return 1;
}
