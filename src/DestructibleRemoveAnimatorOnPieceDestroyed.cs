/*
 * When a piece breaks off, removes the linked Animator and then this component.
 */
using UnityEngine;

public class DestructibleRemoveAnimatorOnPieceDestroyed : MonoBehaviour
{
    [SerializeField]
    private Animator _Animator;

    public void OnPieceBrokenEvent()
    {
        Destroy(_Animator);
        Destroy(this);
    }
}
