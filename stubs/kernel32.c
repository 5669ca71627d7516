/*
 * Replacement for the one kernel32.dll function the program calls, DeleteFile: removes the file
 * and answers nonzero on success, as Windows does.
 */
#include <unistd.h>

int DeleteFile(const char *name)
{
    return unlink(name) == 0;
}
