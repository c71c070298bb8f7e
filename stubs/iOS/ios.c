// Stand-in for the native plugin code linked into the game's iOS binary: the `__Internal` symbols that the game's
// bridges call (Binding.mm, CFUUIDPlugin.m, the clipboard and StoreKit plugins). Free space is this machine's
// (statvfs of the data folder); the clipboard, the install's id, the log and UnitySendMessage are the phone
// stand-in's, reached through the host function that the engine stand-in registers (stubs/iOS/Internal.cs).
// The store answers unpaid: a purchase fails through the game's callback naitiveCallBackError("0").
#include <stdlib.h>
#include <stdio.h>
#include <sys/statvfs.h>

// host(call, a, b): "log" text, "send" method arg (UnitySendMessage), "clipboard.set" text, "clipboard.get", "id";
// returns a malloc'd string or NULL.
typedef char *(*host_fn)(const char *call, const char *a, const char *b);
static host_fn host;
static char data_path[4096];

void ios_register(host_fn h, const char *path)
{
	host = h;
	snprintf(data_path, sizeof data_path, "%s", path);
}

static void call(const char *what, const char *a, const char *b) { free(host(what, a, b)); }

int storageAvailableMb_(void)
{
	struct statvfs s;
	if (statvfs(data_path, &s) != 0) return 0;
	return (int)((unsigned long long)s.f_bavail * s.f_frsize / (1024 * 1024));
}

char *CFUUIDPlugin_get(void) { return host("id", NULL, NULL); }

void _SetClipboard(const char *value) { call("clipboard.set", value, NULL); }

char *_GetClipboard(void) { return host("clipboard.get", NULL, NULL); }

void StoreKitPlugin_init(const char *api_url, const char *session_id)
{
	char line[2048];
	snprintf(line, sizeof line, "[store] StoreKit init url=%s session=%s", api_url, session_id);
	call("log", line, NULL);
}

void StoreKitPlugin_tap(const char *session_id, const char *item_id)
{
	char line[2048];
	snprintf(line, sizeof line, "[store] StoreKit buy product=%s session=%s", item_id, session_id);
	call("log", line, NULL);
	snprintf(line, sizeof line, "[store] not paid: %s", item_id);
	call("log", line, NULL);
	call("send", "naitiveCallBackError", "0");
}
