// Stand-in for the iOS share sheet (native code of the iOS app): prints what would be shared.
#include <stdio.h>

void _Share(const char* text, const char* url)
{
    printf("iOS share: %s %s\n", text, url);
    fflush(stdout);
}
