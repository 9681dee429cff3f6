/*
 * Relays animation events to the serialized UIUpgradeScreen: Animator events only reach components
 * on the animated GameObject, so each handler forwards to the matching screen method.
 */
using UnityEngine;

public class UIUpgradeScreenAnimatorTrigger : MonoBehaviour
{
    [SerializeField] private UIUpgradeScreen _Target;

    // To Animator
    public void Evt_OutOfScreen()
    {
        _Target.UpgradeListOutOfScreen();
    }

    // To Animator
    public void Evt_Switched()
    {
        _Target.UpgradeListSwitched();
    }

    public void Evt_BallBoughtAnimationRespawnNewBall()
    {
        _Target.BallBoughtAnimationRespawnNewBall();
    }

    public void Evt_CameraShake()
    {
        _Target.CameraShake();
    }

    public void Evt_NewBallText()
    {
        _Target.NewBallText();
    }
}
