/*
 * Kinds of pooled objects: hit score sprites and hit particle systems.
 */
using UnityEngine;
using AmplifyColor;

public enum PoolingTypes
{
    hitScoreSprite, hitParticleSystem
}
