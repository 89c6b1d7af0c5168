/* Stands in for Windows' kernel32 (DriverSubmit.IniFile imports it): just GetPrivateProfileString.
   Built by the build into svtcore's output folder as libkernel32.so, where .NET looks for "kernel32". */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *str)
{
    char *end;
    while (isspace((unsigned char)*str))
        str++;
    end = str + strlen(str);
    while (end > str && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return str;
}

/* the value of key in [section] of the INI file, else the default; returns the length copied */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char file[4096], line[4096], *p, *eq;
    const char *value = def ? def : "";
    int in_section = 0;
    FILE *fp;

    /* a '\' in the path is taken as '/', as Windows does */
    snprintf(file, sizeof(file), "%s", path);
    for (p = file; *p; p++)
        if (*p == '\\')
            *p = '/';

    fp = fopen(file, "r");
    while (fp && fgets(line, sizeof(line), fp))
    {
        p = trim(line);
        if (*p == '[')
        {
            char *close = strchr(p, ']');
            if (close)
                *close = '\0';
            in_section = strcasecmp(trim(p + 1), section) == 0;
        }
        else if (in_section && (eq = strchr(p, '=')) != NULL)
        {
            *eq = '\0';
            if (strcasecmp(trim(p), key) == 0)
            {
                value = trim(eq + 1);
                break;
            }
        }
    }

    if (size <= 0)
        size = 1;
    snprintf(ret, size, "%s", value);
    if (fp)
        fclose(fp);
    return (int)strlen(ret);
}
