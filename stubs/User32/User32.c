/*===============================================================
 * Windows のウィンドウマネージャ (User32.dll の FindWindow と SendMessage) の代わり (stand-in)。
 * Windows 以外で WMIGet.exe の横に libUser32.so として置く。
 * 開いているウィンドウは、環境変数 USER32_WINDOWS のフォルダにあるファイル
 *   <USER32_WINDOWS>/<クラス名>/<タイトル>
 * で表し、WM_COPYDATA で送られた文字列はそのファイルに 1 行ずつ追記する。
 *===============================================================*/
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define WM_COPYDATA 0x4a
#define MAX_WINDOWS 64

typedef struct {
    void *dwData;
    uint32_t cbData;
    char *lpData;
} COPYDATASTRUCT;

/* ハンドルは windows[] の添字 + 1 (32 ビットに収まる小さな値) */
static char *windows[MAX_WINDOWS];
static int windowCount = 0;

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    const char *dir = getenv("USER32_WINDOWS");
    char path[4096];
    int i;

    if (dir == NULL) {
        return NULL;
    }
    snprintf(path, sizeof path, "%s/%s/%s", dir, lpClassName, lpWindowName);
    if (access(path, F_OK) != 0) {
        return NULL;
    }
    for (i = 0; i < windowCount; i++) {
        if (strcmp(windows[i], path) == 0) {
            return (void *)(intptr_t)(i + 1);
        }
    }
    if (windowCount == MAX_WINDOWS) {
        return NULL;
    }
    windows[windowCount] = strdup(path);
    windowCount++;
    return (void *)(intptr_t)windowCount;
}

intptr_t SendMessage(void *hWnd, intptr_t Msg, intptr_t wParam, COPYDATASTRUCT *lParam)
{
    intptr_t i = (intptr_t)hWnd - 1;
    FILE *fp;

    if (Msg != WM_COPYDATA || i < 0 || i >= windowCount) {
        return 0;
    }
    fp = fopen(windows[i], "ab");
    if (fp == NULL) {
        return 0;
    }
    /* cbData は終端の 1 バイトを含む */
    fwrite(lParam->lpData, 1, lParam->cbData - 1, fp);
    fputc('\n', fp);
    fclose(fp);
    return 1;
}
