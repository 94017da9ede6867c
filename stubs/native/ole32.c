/* Stand-in for the Windows DLL ole32.dll under Mono: only the functions the code calls.
   There is no COM here, so a message filter is accepted and no earlier filter is handed back. */
#include <stddef.h>

int CoRegisterMessageFilter(void *newFilter, void **oldFilter)
{
    if (oldFilter != NULL)
        *oldFilter = NULL;
    return 0; /* S_OK */
}
