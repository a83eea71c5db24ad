/* Stand-in for the mouse and keyboard input of Windows' user32, which these machines lack: a plain
 * device that keeps a cursor position and prints one line for each mouse or keyboard event it is
 * sent. Built off Windows into the example's output folder as libuser32.dll.so, with
 * libUser32.Dll.so a link to it: the names .NET looks for when RobotConnector imports
 * "user32.dll" and "User32.Dll". */
#include <stdint.h>
#include <stdio.h>

/* The values of RobotConnector.MouseEventFlags, KybdKeyCodes and KEYEVENTF_KEYUP. */
#define MOVE 0x0001
#define LEFTDOWN 0x0002
#define LEFTUP 0x0004
#define RIGHTDOWN 0x0008
#define RIGHTUP 0x0010
#define MIDDLEDOWN 0x0020
#define MIDDLEUP 0x0040
#define KEYEVENTF_KEYUP 0x0002

static int cursorX, cursorY;

int64_t SetCursorPos(int x, int y)
{
    cursorX = x;
    cursorY = y;
    return 1;
}

/* A screen with no windows: client points are screen points. */
int32_t ClientToScreen(void *hWnd, int32_t *point)
{
    (void)hWnd;
    (void)point;
    return 1;
}

void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo)
{
    static const struct { int flag; const char *name; } events[] = {
        { MOVE, "move" }, { LEFTDOWN, "left press" }, { LEFTUP, "left release" },
        { RIGHTDOWN, "right press" }, { RIGHTUP, "right release" },
        { MIDDLEDOWN, "middle press" }, { MIDDLEUP, "middle release" } };
    (void)dwData;
    (void)dwExtraInfo;
    if (dwFlags & MOVE) {
        cursorX += dx;
        cursorY += dy;
    }
    printf("mouse:");
    for (size_t i = 0; i < sizeof events / sizeof events[0]; i++) {
        if (dwFlags & events[i].flag) {
            printf(" %s", events[i].name);
        }
    }
    printf(" at (%d, %d)\n", cursorX, cursorY);
    fflush(stdout);
}

void keybd_event(uint8_t bVk, uint8_t bScan, uint32_t dwFlags, int dwExtraInfo)
{
    const char *action = (dwFlags & KEYEVENTF_KEYUP) ? "release" : "press";
    (void)bScan;
    (void)dwExtraInfo;
    switch (bVk) {
    case 0xA2: printf("key: LCTRL %s\n", action); break;
    case 0xA3: printf("key: RCTRL %s\n", action); break;
    case 0xA0: printf("key: LSHIFT %s\n", action); break;
    case 0xA1: printf("key: RSHIFT %s\n", action); break;
    case 0x12: printf("key: ALT %s\n", action); break;
    default:
        if ((bVk >= '0' && bVk <= '9') || (bVk >= 'A' && bVk <= 'Z')) {
            printf("key: %c %s\n", bVk, action);
        } else {
            printf("key: 0x%02X %s\n", bVk, action);
        }
    }
    fflush(stdout);
}
