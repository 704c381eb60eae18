/* Stand-in for the native side of the GSL SDK (an iOS sign-in, cloud-storage and eReader library that the
 * 001 wrappers reach through [DllImport("__Internal")]): a thin export layer. Each native that a wrapper
 * method calls forwards its name and its arguments, as strings, to the one managed handler that the
 * stand-in (stubs/GSL/GSLSdk.cs) registers; a string answer is memory the runtime frees. */
#include <stdio.h>
#include <stdlib.h>

typedef char *(*gsl_handler)(const char *name, int argc, const char **argv);
static gsl_handler handler;

void GSLNative_SetHandler(gsl_handler h) { handler = h; }

static int number(char *answer)
{
	int n = answer ? atoi(answer) : 0;
	free(answer);
	return n;
}

static const char *int_text(char *buffer, long long value) { sprintf(buffer, "%lld", value); return buffer; }

static const char *real_text(char *buffer, double value, int digits) { sprintf(buffer, "%.*g", digits, value); return buffer; }

#define I(x) int_text((char[24]){0}, (x))
#define R(x, digits) real_text((char[32]){0}, (x), (digits))
#define FORWARD(name, ...) const char *argv[] = { NULL, __VA_ARGS__ }; \
	char *answer = handler(#name, (int) (sizeof argv / sizeof *argv) - 1, argv + 1)
#define STRING(name, params, ...) char *name params { FORWARD(name, __VA_ARGS__); return answer; }
#define NUMBER(name, params, ...) int name params { FORWARD(name, __VA_ARGS__); return number(answer); }
#define NOTHING(name, params, ...) void name params { FORWARD(name, __VA_ARGS__); free(answer); }

typedef const char *s;

/* GSLInitWrapper */
NUMBER(isDebugBuild, (void))
NUMBER(initUnityO, (s obj, s method, s keychainObj, s keychainMethod), obj, method, keychainObj, keychainMethod)
NOTHING(disableAndUseStorageStubUnity, (void))
NOTHING(disableEventingUnity, (void))
NOTHING(setAuthenticationServerUrlUnity, (s url), url)
NOTHING(setEntitlementIdUnity, (s id), id)
STRING(getEntitlementIdUnity, (void))
NOTHING(setReportedGSLType, (s type), type)
NOTHING(warnOnMismatchedACSVersion, (s version), version)
NOTHING(forceRestartPromptUnity, (s reason), reason)
NOTHING(forceRestartUnity, (s reason), reason)

/* GSLLoginWrapper */
NUMBER(isLoggedInUnity, (void))
NUMBER(isLoggedInOnlineModeUnity, (void))
NUMBER(isLoggedInOfflineModeUnity, (void))
NOTHING(logoutUnity, (void))
NUMBER(logoutWithCallbackUnityO, (s obj, s method), obj, method)
NOTHING(deauthorizeUnity, (void))
STRING(getExpirationUnity, (void))
STRING(getUserIdentityUnity, (void))
STRING(getUniqueIdUnity, (void))
STRING(getAuthenticationTokenUnity, (void))
STRING(getBusinessKeyUnity, (void))
STRING(getDisplayNameUnity, (void))
STRING(getUserIdUnity, (void))
NUMBER(isOptedInUnity, (void))
NUMBER(isBannedUnity, (void))
STRING(getBanReasonUnity, (void))
NUMBER(isAdministratorUnity, (void))
NUMBER(isModeratorUnity, (void))
NUMBER(isStudentUnity, (void))
NUMBER(isTeacherUnity, (void))
STRING(getBundleIdentifierUnity, (void))
STRING(getApplicationVersionUnity, (void))
NUMBER(hasEntitlementUnity, (s entitlement, int showPopup), entitlement, I(showPopup))
NOTHING(setEntitlementsEnabledUnity, (int enable), I(enable))

/* GSLStorageWrapper */
NUMBER(saveDataUnityBucket, (s key, s data, s obj, s method, s bucket, int encrypted), key, data, obj, method, bucket, I(encrypted))
NUMBER(saveDataUnityBucketAsync, (s key, s data, s obj, s method, s bucket, int encrypted), key, data, obj, method, bucket, I(encrypted))
NUMBER(saveBatchDataUnityBucketAsync, (s data, s obj, s method, s bucket, int encrypted), data, obj, method, bucket, I(encrypted))
STRING(loadDataUnityBucket, (s key, s xml, s obj, s method, s updateObj, s updateMethod, s bucket, int decrypt), key, xml, obj, method, updateObj, updateMethod, bucket, I(decrypt))
NUMBER(loadDataUnityBucketAsync, (s key, s xml, s obj, s method, s updateObj, s updateMethod, s bucket, int decrypt), key, xml, obj, method, updateObj, updateMethod, bucket, I(decrypt))
NUMBER(getStatusUnity, (int opId), I(opId))
NOTHING(emptyBucketUnity, (s bucket), bucket)
NOTHING(emptyCloudStorageUnity, (void))
STRING(getBucketDataWithNameUnity, (s bucket), bucket)
STRING(getIndexBucketDataUnity, (void))
NUMBER(getSyncError, (void))
NUMBER(isStorageReady, (void))
NOTHING(deleteLocalStorageUnity, (void))
NOTHING(deleteKeychainContentsUnity, (void))

/* GSLRewardsWrapper */
NUMBER(getBooksUnityO, (s ids, s obj, s method), ids, obj, method)
NUMBER(getBookUnityO, (s id, s obj, s method), id, obj, method)
NUMBER(getReadBooksUnityO, (s obj, s method), obj, method)
NUMBER(getMostRecentReadBooksUnityO, (int amount, s obj, s method), I(amount), obj, method)
NUMBER(getUnrewardedUnityO, (s bookId, int group, s obj, s method), bookId, I(group), obj, method)
NUMBER(getAllUnrewardedUnityO, (s obj, s method), obj, method)
NUMBER(getAnsweredUnityO, (s bookId, int group, s obj, s method), bookId, I(group), obj, method)
NUMBER(getAllAnsweredUnity, (s obj, s method), obj, method)
NOTHING(markRewardedUnity, (s bookId, int questionId), bookId, I(questionId))
NOTHING(disposeUnity, (s bookId, int questionId), bookId, I(questionId))
STRING(getFavoritesUnity, (s obj, s method), obj, method)
NUMBER(setFavoriteUnity, (s bookId, s obj, s method), bookId, obj, method)
NUMBER(deleteFavoriteUnity, (s bookId, s obj, s method), bookId, obj, method)
NUMBER(isFavoriteUnity, (s bookId, s obj, s method), bookId, obj, method)
NUMBER(syncResponsesFromEreaderUnityO, (s app, s obj, s method), app, obj, method)
NOTHING(closeUnity, (void))
NOTHING(useDummyDataUnity, (int dummy), I(dummy))

/* GSLLocalizationManager, GSLBaseConfig */
NOTHING(setLanguageUnity, (s language), language)
NOTHING(setGSLBoolValue, (s className, s name, int value), className, name, I(value))
NOTHING(setGSLIntValue, (s className, s name, int value), className, name, I(value))
NOTHING(setGSLUnsignedIntValue, (s className, s name, unsigned int value), className, name, I(value))
NOTHING(setGSLFloatValue, (s className, s name, float value), className, name, R(value, 9))
NOTHING(setGSLDoubleValue, (s className, s name, double value), className, name, R(value, 17))
NOTHING(setGSLStringValue, (s className, s name, s value), className, name, value)

/* the PPEG iOS bridge (004) */
NUMBER(_CheckURLSchemeStatus, (s scheme), scheme)
NUMBER(_LaunchPlanetPlanners, (void))
NUMBER(_LaunchEmbeddedGame, (s scheme), scheme)
