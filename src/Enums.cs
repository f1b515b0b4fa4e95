/*
 * Declares option and result enums for Android plugin features such as plus buttons, permissions,
 * licensing, camera capture, in-app product types and push services.
 */
using UnityEngine;

public enum AN_PlusBtnSize  {
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}

public enum AN_PlusBtnAnnotation  {
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}

public enum AN_PermissionState {
	PERMISSION_GRANTED = 0,
	PERMISSION_DENIED = -1
}

public enum AN_LicenseRequestResult  {
	RESULT_LICENSED,
	RESULT_RETRY,
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,
	ERROR_NOT_MARKET_MANAGED,
	ERROR_UNKNOWN
}


public enum AN_CameraCaptureType {
	Thumbnail = 0,
	FullSizePhoto = 1
}


/// <summary>
/// Yes is 0, so an unset AN_Bool field reads as Yes.
/// </summary>
public enum AN_Bool {
	Yes = 0,
	No  = 1
}


public enum AN_InAppType {
	Consumable = 0,
	NonConsumable = 1,
	Subscription = 2
}

public enum AN_PushNotificationService {
	Google = 0,
	Parse = 2,
	/// <summary>
	/// Numeric values do not follow declaration order here.
	/// </summary>
	OneSignal = 1
}
