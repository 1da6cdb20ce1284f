/*
 * Stand-in for the Windows calls (user32, gdi32, kernel32) that Cysavan.Net and Cysavan.Net.Design
 * import through DllImport, for hosts without Windows (Mono on Linux). It is not Windows: it
 * exports exactly those functions and each does the least that lets the caller go on. Mono finds
 * it through the dllmap of Cysavan.Net.dll.config and Cysavan.Net.Design.dll.config (os="!windows").
 * Mono passes CharSet.Auto strings here as UTF-8 (char *), and looks up the plain names first.
 *
 * What it does: window classes are kept by instance and name (a registered class counts as
 * registered; GetClassInfoEx fills nothing in), message names get ids from 0xC000 on (the same name
 * the same id), window longs are kept per window and index (not applied to the window), regions
 * are single rectangles that are made, read and freed, the update region and update rectangle
 * are empty (so the grid paints its whole clip area), the thread id is the kernel's, a message
 * wait sleeps its time.
 *
 * What it does not do: no native scroll bars (SetScrollInfo/GetScrollInfo keep nothing); posted
 * and sent messages are not delivered; per-rectangle invalidation is not delivered (Mono repaints
 * on its own); no hooks are set; windows are not moved or shown; keys read as up; no window is
 * found under a point and none has the focus; the default window procedure does nothing.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include <sys/syscall.h>

typedef intptr_t (*WNDPROC)(intptr_t, uint32_t, intptr_t, intptr_t);

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;

typedef struct {
	int cbSize, style;
	WNDPROC lpfnWndProc;
	int cbClsExtra, cbWndExtra;
	intptr_t hInstance, hIcon, hCursor, hbrBackground;
	const char *lpszMenuName, *lpszClassName;
	intptr_t hIconSm;
} WNDCLASSEX;

typedef struct { int dwSize, iType, nCount, nRgnSize; RECT rcBound; } RGNDATAHEADER;

typedef struct { int cbSize, fMask, nMin, nMax, nPage, nPos, nTrackPos; } SCROLLINFO;

#define MAX_ENTRIES 64

/* user32: window classes */

static struct { intptr_t instance; char *name; } classes[MAX_ENTRIES];
static int class_count;

static int find_class(intptr_t instance, const char *name)
{
	for (int i = 0; i < class_count; i++)
		if (classes[i].instance == instance && strcasecmp(classes[i].name, name ? name : "") == 0)
			return i;
	return -1;
}

uint16_t RegisterClassEx(const WNDCLASSEX *wc)
{
	if (find_class(wc->hInstance, wc->lpszClassName) >= 0 || class_count == MAX_ENTRIES)
		return 0;
	classes[class_count].instance = wc->hInstance;
	classes[class_count].name = strdup(wc->lpszClassName ? wc->lpszClassName : "");
	return (uint16_t)(0xC000 + class_count++);
}

int GetClassInfoEx(intptr_t instance, const char *name, WNDCLASSEX *wc)
{
	return find_class(instance, name) >= 0;
}

intptr_t DefWindowProc(intptr_t hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

/* user32: messages */

static char *messages[MAX_ENTRIES];
static int message_count;

int RegisterWindowMessage(const char *name)
{
	for (int i = 0; i < message_count; i++)
		if (strcasecmp(messages[i], name) == 0)
			return 0xC000 + i;
	if (message_count == MAX_ENTRIES)
		return 0;
	messages[message_count] = strdup(name);
	return 0xC000 + message_count++;
}

int PostMessage(intptr_t hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

intptr_t SendMessage(intptr_t hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

int MsgWaitForMultipleObjectsEx(int nCount, intptr_t pHandles, int dwMilliseconds, int dwWakeMask, int dwFlags)
{
	struct timespec wait = { dwMilliseconds / 1000, (dwMilliseconds % 1000) * 1000000L };
	nanosleep(&wait, NULL);
	return 0x102; /* WAIT_TIMEOUT */
}

/* user32: windows, keys, hooks */

static struct { intptr_t hWnd; int index, value; } longs[MAX_ENTRIES];
static int long_count;

static int find_long(intptr_t hWnd, int index)
{
	for (int i = 0; i < long_count; i++)
		if (longs[i].hWnd == hWnd && longs[i].index == index)
			return i;
	return -1;
}

int GetWindowLong(intptr_t hWnd, int nIndex)
{
	int i = find_long(hWnd, nIndex);
	return i >= 0 ? longs[i].value : 0;
}

int SetWindowLong(intptr_t hWnd, int nIndex, int dwNewLong)
{
	int i = find_long(hWnd, nIndex);
	int old = i >= 0 ? longs[i].value : 0;
	if (i < 0)
	{
		if (long_count == MAX_ENTRIES)
			return 0;
		i = long_count++;
		longs[i].hWnd = hWnd;
		longs[i].index = nIndex;
	}
	longs[i].value = dwNewLong;
	return old;
}

int SetWindowPos(intptr_t hWnd, intptr_t hWndInsertAfter, int x, int y, int cx, int cy, uint32_t flags)
{
	return 0;
}

intptr_t WindowFromPoint(POINT point)
{
	return 0;
}

intptr_t GetFocus(void)
{
	return 0;
}

int16_t GetKeyState(int nVirtKey)
{
	return 0;
}

intptr_t SetWindowsHookEx(int idHook, intptr_t lpfn, intptr_t hMod, int dwThreadId)
{
	return 0;
}

int UnhookWindowsHookEx(intptr_t hhk)
{
	return 0;
}

intptr_t CallNextHookEx(intptr_t hhk, int nCode, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

/* user32: painting and scroll bars */

int InvalidateRect(intptr_t hWnd, const RECT *rect, int erase)
{
	return 0;
}

int GetUpdateRect(intptr_t hWnd, RECT *rect, int erase)
{
	memset(rect, 0, sizeof *rect);
	return 0;
}

int GetUpdateRgn(intptr_t hWnd, intptr_t hRgn, int erase)
{
	memset((RECT *)hRgn, 0, sizeof(RECT));
	return 1; /* NULLREGION */
}

int SetScrollInfo(intptr_t hWnd, int fnBar, const SCROLLINFO *info, int redraw)
{
	return 0;
}

int GetScrollInfo(intptr_t hWnd, int fnBar, SCROLLINFO *info)
{
	return 0;
}

/* kernel32 */

int GetCurrentThreadId(void)
{
	return (int)syscall(SYS_gettid);
}

/* gdi32: the only objects made here are regions, each one rectangle, empty when it has no area */

intptr_t CreateRectRgn(int left, int top, int right, int bottom)
{
	RECT *rgn = malloc(sizeof *rgn);
	if (left > right) { int t = left; left = right; right = t; }
	if (top > bottom) { int t = top; top = bottom; bottom = t; }
	if (left == right || top == bottom)
		left = top = right = bottom = 0;
	*rgn = (RECT){ left, top, right, bottom };
	return (intptr_t)rgn;
}

int DeleteObject(intptr_t hObject)
{
	free((RECT *)hObject);
	return hObject != 0;
}

int GetRegionData(intptr_t hRgn, int count, RGNDATAHEADER *data)
{
	const RECT *rgn = (const RECT *)hRgn;
	int rects = rgn->right > rgn->left;
	int size = (int)(sizeof(RGNDATAHEADER) + rects * sizeof(RECT));
	if (data == NULL)
		return size;
	if (count < size)
		return 0;
	data->dwSize = sizeof(RGNDATAHEADER);
	data->iType = 1; /* RDH_RECTANGLES */
	data->nCount = rects;
	data->nRgnSize = rects * sizeof(RECT);
	data->rcBound = *rgn;
	memcpy(data + 1, rgn, rects * sizeof(RECT));
	return count;
}
