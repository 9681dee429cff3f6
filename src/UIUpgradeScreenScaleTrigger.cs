/*
 * When a collider enters this trigger, selects the ball whose PlayerBallMesh it carries; any
 * collider without one, such as the global mesh, selects the global entry.
 */
using UnityEngine;

public class UIUpgradeScreenScaleTrigger : MonoBehaviour
{
    [SerializeField] private UIUpgradeScreen _UIUpgradeScreen;

    private void OnTriggerEnter(Collider other)
    {
        PlayerBallMesh ball = other.GetComponent<PlayerBallMesh>();
        if (ball != null)
        {
            _UIUpgradeScreen.SetCurrentBall(ball);
        }
        else
        {
            _UIUpgradeScreen.SetCurrentGlobal();
        }
    }
}
