/*
 * Kinds of pooled objects: hit score sprites and hit particle systems, and the in-game set that
 * PoolingController hides and rescues at the end of a run.
 */
using UnityEngine;
using AmplifyColor;

public enum PoolingTypes
{
    hitScoreSprite, hitParticleSystem, InGame
}
