/*
 * Stand-in for Windows Installer's engine, msi.dll, which these machines lack. gcc builds it into
 * libmsi.so beside Microsoft.Deployment.WindowsInstaller.dll, whose Session calls it. It exports
 * what a custom action's Session calls here, no more. A property's value is the environment
 * variable of that name, as msiexec takes PROPERTY=value from its command line.
 */
#include <stdint.h>
#include <stdlib.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234

/* An immediate custom action runs in no special mode: not scheduled, rollback, commit, ... */
int MsiGetMode(uint32_t install, uint32_t runMode)
{
    return 0;
}

/* Writes one UTF-16 unit where it fits, leaving room for the terminating zero, and counts it. */
static void put(uint16_t *buffer, uint32_t capacity, uint32_t *length, uint32_t unit)
{
    if (*length + 1 < capacity)
    {
        buffer[*length] = (uint16_t)unit;
    }
    (*length)++;
}

uint32_t MsiGetPropertyW(uint32_t install, const uint16_t *name, uint16_t *valueBuffer, uint32_t *valueLength)
{
    char key[256];
    size_t i;
    uint32_t length = 0, capacity;
    const unsigned char *text;

    if (name == NULL || valueLength == NULL)
    {
        return ERROR_INVALID_PARAMETER;
    }

    /* Property names are ASCII. */
    for (i = 0; name[i] != 0 && i + 1 < sizeof key; i++)
    {
        key[i] = (char)name[i];
    }
    key[i] = 0;
    capacity = valueBuffer != NULL ? *valueLength : 0;

    /* The environment's UTF-8, decoded to code points and written as UTF-16. */
    for (text = (const unsigned char *)getenv(key); text != NULL && *text != 0;)
    {
        uint32_t code = *text++;
        int more = code >= 0xF0 ? 3 : code >= 0xE0 ? 2 : code >= 0xC0 ? 1 : 0;

        code &= 0x7F >> more;
        for (; more > 0 && (*text & 0xC0) == 0x80; more--)
        {
            code = (code << 6) | (*text++ & 0x3F);
        }
        if (code >= 0x10000)
        {
            put(valueBuffer, capacity, &length, 0xD800 | ((code - 0x10000) >> 10));
            code = 0xDC00 | (code & 0x3FF);
        }
        put(valueBuffer, capacity, &length, code);
    }

    /* msi's size handshake: the length without the zero, and ERROR_MORE_DATA when it didn't fit. */
    if (capacity > 0)
    {
        valueBuffer[length < capacity ? length : capacity - 1] = 0;
    }
    *valueLength = length;
    return length < capacity ? ERROR_SUCCESS : ERROR_MORE_DATA;
}
