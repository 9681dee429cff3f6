/*
 * Declares the callback signatures and enums shared by the Batch SDK bindings. It covers delegates
 * for code redemption, restore and interstitial events, per-platform notification flag sets, and
 * the reasons and details a failed call reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Batch {
	public delegate void RedeemAutomaticOfferHandler(Offer offer);
	public delegate void RedeemCodeFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
	public delegate void RedeemCodeSuccessHandler(string code, Offer offer);
	public delegate void RedeemURLCodeFoundHandler(string code);
	public delegate void RedeemURLFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
	public delegate void RedeemURLSuccessHandler(string code, Offer offer);
	public delegate void RestoreFailedHandler(FailReason reason);
	public delegate void RestoreSuccessHandler(List<Feature> features);
	public delegate void InterstitialReadyHandler(string placement);
	public delegate void FailedToLoadInterstitialHandler(string placement);
	

	/// <summary>
	/// Flag enum: each member is a distinct bit, so members combine with |. Sound | Vibrate is 3,
	/// and 0 means no notification features.
	/// </summary>
	public enum AndroidNotificationType : int {
		None = 0,
		Sound = 1 << 0,
		Vibrate = 1 << 1,
		Lights = 1 << 2,
		Alert = 1 << 3
	}

	/// <summary>
	/// The bit values differ from the Android set (Sound is 2 here), so the two enums are not
	/// interchangeable by number.
	/// </summary>
	public enum IOSNotificationType : int {
		None = 0,
		Badge = 1 << 0,
		Sound = 1 << 1,
		Alert = 1 << 2
	}

	public enum CodeErrorInfoType : int
	{
		OFFER_PAUSED,
		OFFER_ALREADY_ACQUIRED,
		ALREADY_CONSUMED,
		OFFER_CAPPED,
		OFFER_EXPIRED,
		UNKNOWN_CODE,
		MISSING_CONDITIONS,
		OFFER_UNSUPPORTED,
		OFFER_NOT_STARTED,
		USER_NOT_TARGETED,
		SERVER_ERROR
	}

	public enum FailReason : int
	{
		NETWORK_ERROR,
		INVALID_API_KEY,
		DEACTIVATED_API_KEY,
		INVALID_CODE,
		UNEXPECTED_ERROR,
		MISMATCH_CONDITIONS
	}

	/// <summary>
	/// Obsolete makes the compiler warn wherever AdsError is still used.
	/// </summary>
	[Obsolete("Batch Ads has been discontinued")]
	public enum AdsError : int
	{
		NETWORK_ERROR,
		NO_AD_AVAILABLE,
		UNKNOWN_PLACEMENT,
		UNEXPECTED_ERROR
	}
}
