/*
 * Editor-made asset describing a ball's special for the upgrade screen: its icon.
 */
using UnityEngine;

public class PlayerUpgradeSpecialListScriptable : ScriptableObject
{
    [SerializeField] private Sprite _BallSpecialIcon;

    public Sprite BallSpecialIcon { get { return _BallSpecialIcon; } }
}
