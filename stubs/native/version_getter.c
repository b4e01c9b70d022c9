/* Stand-in for version_getter.dll, which gives the suite's build version strings
   (imported by 009_L8Version). The parts can be set with -D when building. */
#ifndef VERSION_MAJOR
#define VERSION_MAJOR 1
#endif
#ifndef VERSION_MINOR
#define VERSION_MINOR 0
#endif
#ifndef VERSION_RELEASE
#define VERSION_RELEASE 0
#endif
#ifndef VERSION_DEVEL_BRANCH
#define VERSION_DEVEL_BRANCH 0
#endif
#ifndef VERSION_DEVEL_BUILD
#define VERSION_DEVEL_BUILD 0
#endif

#define STR_(x) #x
#define STR(x) STR_(x)
#define USER_VERSION STR(VERSION_MAJOR) "." STR(VERSION_MINOR) "." STR(VERSION_RELEASE)
#define VERSION4 USER_VERSION "." STR(VERSION_DEVEL_BRANCH)
#define VERSION5 VERSION4 "." STR(VERSION_DEVEL_BUILD)

/* The strings are static: the caller reads them and frees nothing. */
const char *get_user_version(void) { return USER_VERSION; }
const char *get_version4(void) { return VERSION4; }
const char *get_version5(void) { return VERSION5; }
const char *get_product_devel(void) { return VERSION5 "-devel"; }
