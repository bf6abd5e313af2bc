/* Stand-in for the Windows shell's StrCmpLogicalW, written from what src/ calls
   (src/SafeNativeMethods.cs). Built into libshlwapi.so, which Mono loads for "shlwapi.dll". */

#include <stdint.h>
#include <stddef.h>

static int is_digit(uint16_t c)
{
    return c >= '0' && c <= '9';
}

/* Basic case folding: ASCII, Latin-1 and basic Cyrillic capitals to small letters. */
static uint16_t fold(uint16_t c)
{
    if (c >= 'A' && c <= 'Z')
    {
        return (uint16_t)(c + 32);
    }
    if (c >= 0x00C0 && c <= 0x00DE && c != 0x00D7)
    {
        return (uint16_t)(c + 32);
    }
    if (c >= 0x0410 && c <= 0x042F)
    {
        return (uint16_t)(c + 32);
    }
    if (c >= 0x0400 && c <= 0x040F)
    {
        return (uint16_t)(c + 80);
    }
    return c;
}

/* Runs of digits compare by value (leading zeros ignored, the longer significant run is the
   bigger number); every other character compares without case. */
int StrCmpLogicalW(const uint16_t *a, const uint16_t *b)
{
    if (a == NULL || b == NULL)
    {
        return (a == b) ? 0 : (a == NULL ? -1 : 1);
    }

    while (*a != 0 && *b != 0)
    {
        if (is_digit(*a) && is_digit(*b))
        {
            const uint16_t *endA;
            const uint16_t *endB;
            size_t lenA;
            size_t lenB;
            size_t i;

            while (*a == '0' && is_digit(a[1]))
            {
                a++;
            }
            while (*b == '0' && is_digit(b[1]))
            {
                b++;
            }
            for (endA = a; is_digit(*endA); endA++)
            {
            }
            for (endB = b; is_digit(*endB); endB++)
            {
            }
            lenA = (size_t)(endA - a);
            lenB = (size_t)(endB - b);
            if (lenA != lenB)
            {
                return lenA < lenB ? -1 : 1;
            }
            for (i = 0; i < lenA; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i] < b[i] ? -1 : 1;
                }
            }
            a = endA;
            b = endB;
        }
        else
        {
            uint16_t ca = fold(*a);
            uint16_t cb = fold(*b);
            if (ca != cb)
            {
                return ca < cb ? -1 : 1;
            }
            a++;
            b++;
        }
    }

    if (*a == 0 && *b == 0)
    {
        return 0;
    }
    return (*a == 0) ? -1 : 1;
}
