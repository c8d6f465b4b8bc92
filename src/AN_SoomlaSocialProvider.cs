/*
 * Social provider ids numbered 1 to 4, FACEBOOK through INSTAGRAM.
 */
using UnityEngine;

public enum AN_SoomlaSocialProvider
{
	FACEBOOK = 1,
	TWITTER,
	GOOGLE,
	INSTAGRAM
}
