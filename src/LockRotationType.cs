/*
 * Rotation sources: kept from start, set in the inspector, or turned toward the camera.
 */
using UnityEngine;

public enum LockRotationType
{
    startRotation,
    inspectorRotation,
    facingCamera
}
