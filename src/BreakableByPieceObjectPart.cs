/*
 * One piece of a multi-part breakable. The first contact from a Player-tagged object, by collision
 * or trigger, marks it broken, reports to its main object and tints its mesh red. When the main
 * object sees all parts broken, it calls Broken, which destroys this piece's GameObject.
 */
using UnityEngine;

public class BreakableByPieceObjectPart : MonoBehaviour
{
    [SerializeField] private BreakableByPieceObjectMain _MainTarget;

    public enum WhatToDoWhenBroken
    {
        //For Pieces
        destroyGameObject
    }
    [SerializeField] private WhatToDoWhenBroken _DoWhenBroken;

    [SerializeField] private MeshRenderer _partMesh;
    [SerializeField] private SkinnedMeshRenderer _partSkinnedMesh;

    /// <summary>
    /// Makes each part report once, even if both handlers fire or the ball hits again.
    /// </summary>
    private bool _brokenPart = false;

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("Player") && !_brokenPart)
        {
            _brokenPart = true;

            _MainTarget.PartBroken();

            if(_partMesh != null)
            {
                // Renderer.material gives this renderer its own material, so only this piece turns
                // red.
                _partMesh.material.SetColor("_Color", Color.red);
            }

            if(_partSkinnedMesh != null)
            {
                _partSkinnedMesh.material.SetColor("_Color", Color.red);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !_brokenPart)
        {
            _brokenPart = true;

            _MainTarget.PartBroken();

            if (_partMesh != null)
            {
                _partMesh.material.SetColor("_Color", Color.red);
            }

            if (_partSkinnedMesh != null)
            {
                _partSkinnedMesh.material.SetColor("_Color", Color.red);
            }
        }
    }

    /// <summary>
    /// Acts only for destroyGameObject, the enum's single value.
    /// </summary>
    public void Broken()
    {
        if(_DoWhenBroken == WhatToDoWhenBroken.destroyGameObject)
        {
            Destroy(gameObject);
        }
    }
}
