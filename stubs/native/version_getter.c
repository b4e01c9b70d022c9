/* Stand-in for version_getter.dll, which gives the suite's build version strings
   (imported by L8Version). */
#define USER_VERSION "1.0.0"
#define VERSION4 USER_VERSION ".0"
#define VERSION5 VERSION4 ".0"

/* The strings are static: the caller reads them and frees nothing. */
const char *get_user_version(void) { return USER_VERSION; }
const char *get_version4(void) { return VERSION4; }
const char *get_version5(void) { return VERSION5; }
const char *get_product_devel(void) { return VERSION5 "-devel"; }
