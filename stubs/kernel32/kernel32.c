/*
 * Stand-in for the three kernel32.dll functions that ingIOLib imports, for Mono on Linux: dynamic
 * loading over dlopen, dlsym and dlclose. The driver's .config maps kernel32.dll to this library.
 */
#include <dlfcn.h>
#include <stddef.h>

void *LoadLibrary(const char *path)
{
    return path == NULL ? NULL : dlopen(path, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *name)
{
    return module == NULL || name == NULL ? NULL : dlsym(module, name);
}

/* Returns a Win32 BOOL. A null handle, as the finaliser passes when nothing was loaded, is refused. */
int FreeLibrary(void *module)
{
    return module != NULL && dlclose(module) == 0;
}
