/* Stand-in for the licence server client library gt_user_x86e_win64.dll: every call is refused.
   -4 is the server's "Maximum number of users reached" answer, a refusal (not "cannot connect"). */
#ifdef _WIN32
#define GT_API __declspec(dllexport)
#else
#define GT_API __attribute__((visibility("default")))
#endif
#define GT_REFUSED (-4)

GT_API int Greetings(const char *server) { return GT_REFUSED; }
GT_API int Goodbye(int returnAllFeatures) { return GT_REFUSED; }
GT_API int CheckoutLicense(const char *feature, const char *version, const char *server) { return GT_REFUSED; }
GT_API int CheckoutLicense_silence(const char *feature, const char *version, const char *server) { return GT_REFUSED; }
GT_API int TestLicense(const char *feature, const char *version, const char *server) { return GT_REFUSED; }
GT_API int TestLicense_silence(const char *feature, const char *version, const char *server) { return GT_REFUSED; }
GT_API int BorrowLicense(const char *date, const char *feature, const char *version, const char *server) { return GT_REFUSED; }
GT_API int ReturnBorrowedLicense(const char *feature, const char *display, const char *server) { return GT_REFUSED; }
GT_API int CheckinLicense(const char *feature, const char *version, const char *server) { return GT_REFUSED; }
