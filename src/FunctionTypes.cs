/*
 * Activity result codes (OK -1, canceled 0, first user 1) and image formats.
 */
using UnityEngine;

public enum AdroidActivityResultCodes
{
	RESULT_OK = -1,
	RESULT_CANCELED,
	RESULT_FIRST_USER
}

public enum AndroidCameraImageFormat
{	JPG,
	PNG
}
