/* Stand-in for the terminal's string table, langtranWin32.dll, which cannot be had here.
 * GetTextString(index, language) returns a UTF-16 string made from both numbers, such as
 * "3792:0"; it holds no real wording. Built by Qi_PC_Tool.csproj with gcc into the output
 * folder under the name that [DllImport("langtranWin32.dll")] asks for. */
#include <stdio.h>
#include <stdint.h>

static __thread uint16_t text[32];

const uint16_t *GetTextString(int index, int language)
{
    char digits[32];
    int i, n = snprintf(digits, sizeof digits, "%d:%d", index, language);
    for (i = 0; i < n; i++)
        text[i] = (uint16_t)digits[i];
    text[n] = 0;
    return text;
}
