/*
 * Shows one icon in a horizontal list of special items. It uses animator triggers to scale the
 * icon and to show or hide its left and right gradients. The two static gradient colors are shared
 * by every instance, and StartMakeBig sets them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeList : MonoBehaviour
{
    [SerializeField] RectTransform _RectTransform = null;
    [SerializeField] Animator _MainAnimator = null;

    [Header("Upgrade")]
    [SerializeField] UIUpgradeScreen _UIUpgradeScreen = null;
    [SerializeField] Image _IconImage = null;
    [SerializeField] Image _GradientLeft = null;
    [SerializeField] Image _GradientRight = null;
    public static readonly Vector3 MAX_SCALE_VECTOR = new Vector3(1.25f, 1.25f, 1f);

    PlayerUpgradeSpecialListScriptable _upgrade = null;
    int _count = -1;

    public static Color GRADIENT_COLOR_ON;
    public static Color GRADIENT_COLOR_OFF;

    /// <summary>
    /// This is the left edge offset of the rect.
    /// </summary>
    public float XPos { get { return _RectTransform.offsetMin.x; } }

    public void Setup(PlayerUpgradeSpecialListScriptable scriptable, int nr)
    {
        _upgrade = scriptable;
        _count = nr;
        _IconImage.sprite = scriptable.BallSpecialIcon;

        gameObject.SetActive(true);
    }
    /// <summary>
    /// Both static colors come from this item's left gradient, with ON forced to full opacity. The
    /// last item to call this sets the colors for all items. StartMakeRight uses them, and before
    /// any call they are default, all-zero colors.
    /// </summary>
    public void StartMakeBig()
    {
        _RectTransform.localScale = MAX_SCALE_VECTOR;
        GRADIENT_COLOR_ON = _GradientLeft.color;
        GRADIENT_COLOR_ON.a = 1f;
        GRADIENT_COLOR_OFF = _GradientLeft.color;
    }
    public void StartMakeRight()
    {
        _GradientRight.color = GRADIENT_COLOR_ON;
        _GradientLeft.color = GRADIENT_COLOR_OFF;
    }
    public void MakeSmall()
    {
        // Each scale method also clears the opposite trigger, so a pending trigger cannot fire
        // afterwards and undo the new scale.
        _MainAnimator.SetTrigger("ScaleDown");
        _MainAnimator.ResetTrigger("ScaleUp");
    }
    public void MakeBig()
    {
        _MainAnimator.ResetTrigger("ScaleDown");
        _MainAnimator.SetTrigger("ScaleUp");
    }
    public void MakeLeft()
    {
        _MainAnimator.SetTrigger("LeftGradient");
    }
    public void MakeRight()
    {
        _MainAnimator.SetTrigger("RightGradient");
    }
    public void HideGradientLeft()
    {
        _MainAnimator.SetTrigger("HideGradientLeft");
    }
    public void HideGradientRight()
    {
        _MainAnimator.SetTrigger("HideGradientRight");
    }
    public void Evt_Clicked()
    {
    }
}
