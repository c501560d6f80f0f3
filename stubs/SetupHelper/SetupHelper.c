/* Stand-in for SetupHelper.dll, the native setup helper of 006 MonitorSettings (not the real
 * product). It deploys the monitor database script db.sql, found beside this library, to the
 * server and database that SetDatabaseOptions sets: batch by batch at its GO lines, creating the
 * database first when it is missing. It checks that the tables and procedures the script creates
 * are all there, and repairs missing ones by running the script again. SQL Server is reached
 * through FreeTDS's db-lib. Strings cross as UTF-16 (LPWStr), booleans as 4-byte BOOLs. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <iconv.h>
#include <pwd.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sybfront.h>
#include <sybdb.h>

typedef unsigned short char16;

struct names {
	int count;
	char name[256][128];
};

/* After Run: 0 done, 1 failed. After CheckDataIntegrity: 0 complete, 1 objects missing, 2 the
 * check could not run. The text says why. */
static int g_status;
static char g_text[1024];
static char g_error[512];
static char g_server[256], g_database[256], g_user[256], g_password[256];

static void convert(const char *to, const char *from, const char *in, size_t inBytes, char *out, size_t outBytes)
{
	iconv_t cd = iconv_open(to, from);
	char *input = (char *)in;
	if (cd == (iconv_t)-1)
		return;
	iconv(cd, &input, &inBytes, &out, &outBytes);
	iconv_close(cd);
}

static void from_utf16(const char16 *s, char *out, size_t size)
{
	size_t length = 0;
	memset(out, 0, size);
	while (s && s[length])
		length++;
	convert("UTF-8", "UTF-16LE", (const char *)s, length * 2, out, size - 1);
}

static int on_error(DBPROCESS *p, int severity, int dberr, int oserr, char *dberrstr, char *oserrstr)
{
	/* Server messages come through on_message. */
	if (dberr != SYBESMSG)
		snprintf(g_error, sizeof g_error, "%s%s%s", dberrstr ? dberrstr : "", oserr != DBNOERR && oserrstr ? " " : "",
			oserr != DBNOERR && oserrstr ? oserrstr : "");
	return INT_CANCEL;
}

static int on_message(DBPROCESS *p, DBINT number, int state, int severity, char *text, char *server, char *procedure, int line)
{
	if (severity > 10)
		snprintf(g_error, sizeof g_error, "%s", text);
	return 0;
}

/* Integrated security as gss-ntlmssp gives it on this machine: the line of NTLM_USER_FILE
 * (DOMAIN:user:password) of the user running the process, sent as an NTLM login. */
static int integrated_credentials(char *user, size_t userSize, char *password, size_t passwordSize)
{
	const char *file = getenv("NTLM_USER_FILE");
	struct passwd *me = getpwuid(geteuid());
	char line[768];
	int found = 0;
	FILE *f;
	if (!file || !me || !(f = fopen(file, "r")))
		return 0;
	while (!found && fgets(line, sizeof line, f)) {
		char *domain = strtok(line, ":"), *name = strtok(NULL, ":\r\n"), *secret = strtok(NULL, "\r\n");
		if (domain && name && strcmp(name, me->pw_name) == 0) {
			snprintf(user, userSize, "%s\\%s", domain, name);
			snprintf(password, passwordSize, "%s", secret ? secret : "");
			found = 1;
		}
	}
	fclose(f);
	return found;
}

/* Runs one batch; with names, the first column of each row is added to them. */
static int execute(DBPROCESS *p, const char *sql, struct names *names)
{
	RETCODE rc, row;
	g_error[0] = 0;
	if (dbcmd(p, sql) == FAIL || dbsqlexec(p) == FAIL) {
		dbcancel(p);
		return 0;
	}
	while ((rc = dbresults(p)) != NO_MORE_RESULTS) {
		if (rc == FAIL) {
			dbcancel(p);
			return 0;
		}
		while ((row = dbnextrow(p)) != NO_MORE_ROWS) {
			if (row == FAIL)
				return 0;
			if (names && names->count < 256) {
				int length = dbdatlen(p, 1) < 127 ? dbdatlen(p, 1) : 127;
				memcpy(names->name[names->count], dbdata(p, 1), length);
				names->name[names->count++][length] = 0;
			}
		}
	}
	return g_error[0] == 0;
}

static int contains(const struct names *names, const char *name)
{
	for (int i = 0; i < names->count; i++)
		if (strcmp(names->name[i], name) == 0)
			return 1;
	return 0;
}

/* Logs in to the server (a "host,port" name is FreeTDS's "host:port") and opens the database,
 * creating it first when asked. Null on failure, with the reason in g_text. */
static DBPROCESS *open_database(int create)
{
	static int initialized;
	char server[256], user[512], password[256], sql[600];
	struct names databases = { 0 };
	LOGINREC *login;
	DBPROCESS *p;
	if (!initialized) {
		dbinit();
		dberrhandle(on_error);
		dbmsghandle(on_message);
		initialized = 1;
	}
	snprintf(server, sizeof server, "%s", g_server);
	for (char *c = server; *c; c++)
		if (*c == ',')
			*c = ':';
	if (g_user[0]) {
		snprintf(user, sizeof user, "%s", g_user);
		snprintf(password, sizeof password, "%s", g_password);
	} else if (!integrated_credentials(user, sizeof user, password, sizeof password)) {
		snprintf(g_text, sizeof g_text, "No credentials of this user for integrated security (NTLM_USER_FILE)");
		return NULL;
	}
	g_error[0] = 0;
	login = dblogin();
	DBSETLUSER(login, user);
	DBSETLPWD(login, password);
	DBSETLAPP(login, "SetupHelper");
	DBSETLCHARSET(login, "UTF-8");
	DBSETLVERSION(login, DBVERSION_74);
	p = dbopen(login, server);
	dbloginfree(login);
	if (!p) {
		snprintf(g_text, sizeof g_text, "Cannot connect to %s: %s", g_server, g_error);
		return NULL;
	}
	if (create && execute(p, "SELECT name FROM sys.databases", &databases) && !contains(&databases, g_database)) {
		char *out = sql + sprintf(sql, "CREATE DATABASE [");
		for (const char *c = g_database; *c; c++)
			out += sprintf(out, *c == ']' ? "]]" : "%c", *c);
		strcpy(out, "]");
		execute(p, sql, NULL);
	}
	if (g_error[0] || dbuse(p, g_database) == FAIL) {
		snprintf(g_text, sizeof g_text, "Cannot open database %s: %s", g_database, g_error);
		dbclose(p);
		return NULL;
	}
	return p;
}

/* db.sql beside this library, or null with the reason in g_text. */
static char *read_script(void)
{
	Dl_info self;
	char path[4096];
	char *script = NULL, *slash;
	long size;
	FILE *f;
	dladdr((void *)read_script, &self);
	snprintf(path, sizeof path, "%s", self.dli_fname);
	slash = strrchr(path, '/');
	strcpy(slash ? slash + 1 : path, "db.sql");
	if ((f = fopen(path, "rb"))) {
		fseek(f, 0, SEEK_END);
		size = ftell(f);
		rewind(f);
		script = calloc(size + 1, 1);
		if (fread(script, 1, size, f) != (size_t)size) {
			free(script);
			script = NULL;
		}
		fclose(f);
	}
	if (!script)
		snprintf(g_text, sizeof g_text, "Cannot read %s", path);
	return script;
}

/* Runs the script's batches, each ended by a line that is GO in any case; text after the last GO
 * is not run. Stops at the first batch that fails. */
static int deploy(DBPROCESS *p, const char *script)
{
	size_t size = strlen(script) + 1, length = 0;
	char *batch = malloc(size);
	int number = 0, ok = 1;
	for (const char *line = script; ok && *line; ) {
		const char *end = strchr(line, '\n');
		size_t n = end ? (size_t)(end - line) : strlen(line);
		size_t bare = n > 0 && line[n - 1] == '\r' ? n - 1 : n;
		if (bare == 2 && strncasecmp(line, "GO", 2) == 0) {
			batch[length] = 0;
			number++;
			if (!execute(p, batch, NULL)) {
				snprintf(g_text, sizeof g_text, "db.sql, batch %d: %s", number, g_error);
				ok = 0;
			}
			length = 0;
		} else {
			memcpy(batch + length, line, bare);
			length += bare;
			batch[length++] = '\n';
		}
		line = end ? end + 1 : line + n;
	}
	free(batch);
	return ok;
}

/* The tables and procedures that the script creates: the name after CREATE TABLE or CREATE
 * PROC[EDURE] outside strings and comments, without its schema and brackets. */
static void script_objects(const char *s, struct names *objects)
{
	for (size_t i = 0; s[i]; i++) {
		if (s[i] == '\'') {
			for (i++; s[i] && !(s[i] == '\'' && s[i + 1] != '\''); i++)
				if (s[i] == '\'')
					i++;
		} else if (s[i] == '-' && s[i + 1] == '-') {
			while (s[i + 1] && s[i + 1] != '\n')
				i++;
		} else if (strncasecmp(s + i, "CREATE", 6) == 0 && (i == 0 || !isalnum((unsigned char)s[i - 1]))) {
			const char *c = s + i + 6;
			char name[128] = "";
			c += strspn(c, " \t\r\n");
			if (strncasecmp(c, "TABLE", 5) && strncasecmp(c, "PROC", 4))
				continue;
			c += strcspn(c, " \t\r\n");
			c += strspn(c, " \t\r\n");
			do {
				size_t n;
				if (*c == '.')
					c++;
				if (*c == '[') {
					n = strcspn(++c, "]");
					snprintf(name, sizeof name, "%.*s", (int)n, c);
					c += n + 1;
				} else {
					for (n = 0; isalnum((unsigned char)c[n]) || c[n] == '_'; n++) { }
					snprintf(name, sizeof name, "%.*s", (int)n, c);
					c += n;
				}
			} while (*c == '.');
			if (name[0] && objects->count < 256 && !contains(objects, name))
				strcpy(objects->name[objects->count++], name);
		}
	}
}

/* The script's objects that the database lacks, listed in g_text. */
static int missing_objects(DBPROCESS *p, const struct names *wanted, struct names *missing)
{
	struct names present = { 0 };
	char *out = g_text;
	if (!execute(p, "SELECT name FROM sysobjects", &present))
		return 0;
	missing->count = 0;
	for (int i = 0; i < wanted->count; i++)
		if (!contains(&present, wanted->name[i])) {
			strcpy(missing->name[missing->count++], wanted->name[i]);
			if (out + strlen(wanted->name[i]) + 3 < g_text + sizeof g_text)
				out += sprintf(out, "%s%s", out == g_text ? "" : ", ", wanted->name[i]);
		}
	*out = 0;
	return 1;
}

void SetDatabaseOptions(const char16 *server, const char16 *database, const char16 *user, const char16 *password)
{
	from_utf16(server, g_server, sizeof g_server);
	from_utf16(database, g_database, sizeof g_database);
	from_utf16(user, g_user, sizeof g_user);
	from_utf16(password, g_password, sizeof g_password);
}

/* Creates the database when it is missing and deploys the script to it. */
void Run(void)
{
	char *script = read_script();
	DBPROCESS *p = script ? open_database(1) : NULL;
	g_status = 1;
	if (p && deploy(p, script)) {
		g_status = 0;
		g_text[0] = 0;
	}
	if (p)
		dbclose(p);
	free(script);
}

/* True when every table and procedure of the script is there; with fix, missing ones are
 * restored first by running the script again. */
int CheckDataIntegrity(int fix)
{
	struct names wanted = { 0 }, missing = { 0 };
	char *script = read_script();
	DBPROCESS *p = script ? open_database(0) : NULL;
	char restored[sizeof g_text];
	g_status = 2;
	if (p) {
		script_objects(script, &wanted);
		if (!missing_objects(p, &wanted, &missing))
			snprintf(g_text, sizeof g_text, "Cannot list the objects of %s: %s", g_database, g_error);
		else if (missing.count == 0)
			g_status = 0;
		else if (!fix) {
			snprintf(restored, sizeof restored, "%s", g_text);
			snprintf(g_text, sizeof g_text, "Missing in %s: %s", g_database, restored);
			g_status = 1;
		} else {
			snprintf(restored, sizeof restored, "%s", g_text);
			if (deploy(p, script)) {
				if (!missing_objects(p, &wanted, &missing))
					snprintf(g_text, sizeof g_text, "Cannot list the objects of %s: %s", g_database, g_error);
				else if (missing.count == 0) {
					snprintf(g_text, sizeof g_text, "Restored in %s: %s", g_database, restored);
					g_status = 0;
				} else {
					snprintf(restored, sizeof restored, "%s", g_text);
					snprintf(g_text, sizeof g_text, "Still missing in %s: %s", g_database, restored);
					g_status = 1;
				}
			}
		}
		dbclose(p);
	}
	free(script);
	return g_status == 0;
}

int GetStatus(void)
{
	return g_status;
}

void GetStatusText(char16 *status, int count)
{
	memset(status, 0, count * sizeof(char16));
	convert("UTF-16LE", "UTF-8", g_text, strlen(g_text), (char *)status, (count - 1) * sizeof(char16));
}
