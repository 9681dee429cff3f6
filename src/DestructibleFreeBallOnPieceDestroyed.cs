/*
 * Keeps a linked ball parked as part of the destructible until a piece breaks off, then releases
 * it. A positive _TimeToDestroy also destroys that ball after that many seconds.
 */
using UnityEngine;

public class DestructibleFreeBallOnPieceDestroyed : MonoBehaviour
{
    [SerializeField]
    private PlayerBall _ArtificialBall;
    [SerializeField]
    private float _TimeToDestroy = 10f;

    void Awake ()
    {
        _ArtificialBall.SetAsPartOfDestructible();
    }

    public void OnPieceBrokenEvent()
    {
        _ArtificialBall.ActivateFromPartOfDestructible();

        if (_TimeToDestroy > 0f)
        {
            Destroy(_ArtificialBall.gameObject, _TimeToDestroy);
        }
        Destroy(this);
    }
}
