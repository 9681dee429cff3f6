/*
 * Older placement callback delegates, marked Obsolete so every use draws a compiler warning naming
 * the replacement.
 */
using System;
using UnityEngine;

namespace Batch
{
	[Obsolete("Use InterstitialReadyHandler")]
	public delegate void AdAvailableForPlacementHandler(string placement);

	[Obsolete("Use FailedToLoadInterstitialForPlacementHandler")]
	public delegate void FailedToLoadAdForPlacementHandler(string placement);
}
