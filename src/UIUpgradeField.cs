/*
 * Drives one row of the upgrade screen for either a ball upgrade or a global upgrade, identified
 * by a ball index and an upgrade index. Setup fills the row from the scriptable and from
 * PlayerUpgradesController, then applies an unlocked or locked look. A purchase goes through
 * Evt_BuyUpgrade, which switches the row to its bold upgrading look and fires the animator's Buy
 * trigger. Evt_StartFillingProgressBar then animates the progress bar to the new level. When the
 * fill ends, the row refreshes its texts, restores the unlocked look and tells the screen the
 * switch is over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class UIUpgradeField : MonoBehaviour
{
    [SerializeField] UIUpgradeScreen _UIUpgradeScreen = null;
    [SerializeField] Animator _MainAnimator = null;

    [Header("Upgrade")]
    [SerializeField] Image _IconImage      = null;
    [SerializeField] Image _ProgressPercentImage = null;
    [SerializeField] Text  _NameText       = null;
    [SerializeField] Text  _DescriptionText= null;

    [Header("Button")]
    [SerializeField] GameObject _BuyButtonBackground = null;
    [SerializeField] Button _BuyButton       = null;
    [SerializeField] Text   _ButtonText      = null;
    [SerializeField] Text   _ButtonCostText  = null;
    [SerializeField] Image  _ButtonCostDiamondImage = null;

    [SerializeField] Image  _MaxedGraphic = null;

    [SerializeField] Button _UpgradeButton = null;
    PlayerUpgradeScriptable _upgrade = null;

    IEnumerator _activateViaBuyingCoroutine = null;
    IEnumerator _fillProgressBarCoroutine = null;

    /// <summary>
    /// The ball index is -1 for a global upgrade, as the analytics branch in Evt_BuyUpgrade shows;
    /// -2 means Setup has not yet run.
    /// </summary>
    int _ballNr = -2;
    int _upgradeNr = -1;

    public void Setup(PlayerUpgradeScriptable scriptable, bool unlocked, int ballNr, int upgradeNr)
    {
        _upgrade = scriptable;
        _IconImage.sprite = scriptable.UpgradeIcon;
        _ballNr = ballNr;
        _upgradeNr = upgradeNr;

        // The bar jumps straight to the stored percentage here, while after a purchase it is
        // animated by FillProgressBarCoroutine instead.
        _ProgressPercentImage.fillAmount = PlayerUpgradesController.CurrentUpgradeBasedOnLevelPercentage(_ballNr, _upgradeNr);

        _NameText.text = scriptable.UpgradeName;

        SetDescriptionsAndButton();

        gameObject.SetActive(true);
        // Resets the scale because the fill coroutine grows the row towards 1.025 while it runs.
        transform.localScale = Vector3.one;

        if (!unlocked)
        {
            SetUpgradeFieldInactive();
        }
        else
        {
            SetUpgradeFieldActive();
        }
    }
    /// <summary>
    /// Call this again after each level change, because both the description and the next-upgrade
    /// cost depend on the current level.
    /// </summary>
    void SetDescriptionsAndButton()
    {
        _DescriptionText.text = _upgrade.UpgradeDescription(PlayerUpgradesController.CurrentUpgradeLevel(_ballNr, _upgradeNr));

        UpgradeBasicInfo nextUpgrade = PlayerUpgradesController.NextUpgradeBasedOnLevel(_ballNr, _upgradeNr);
        // A null next upgrade means the row is maxed, so the buy button is hidden and the maxed
        // graphic is shown in its place.
        if (nextUpgrade != null)
        {
            _ButtonText.text = nextUpgrade.UpgradeButtonDescription;
            _ButtonCostText.text = nextUpgrade.DiamondCost.ToString();

            _BuyButtonBackground.gameObject.SetActive(true);
            _MaxedGraphic.gameObject.SetActive(false);
        }
        else
        {
            _BuyButtonBackground.gameObject.SetActive(false);
            _MaxedGraphic.gameObject.SetActive(true);
        }
    }
    void SetUpgradeFieldInactive()
    {
        _IconImage.color = _UIUpgradeScreen.InactiveUpgradeColor;
        _NameText.color = _UIUpgradeScreen.InactiveUpgradeColor;
        _DescriptionText.color = _UIUpgradeScreen.InactiveUpgradeColor;
        _BuyButton.interactable = false;
        _ButtonText.color = _UIUpgradeScreen.InactiveUpgradeButtonTextColor;
        _ButtonCostText.color = _UIUpgradeScreen.InactiveUpgradeButtonTextColor;
        _ButtonCostDiamondImage.sprite = _UIUpgradeScreen.InactiveDiamondSprite;
    }
    void SetUpgradeFieldActive()
    {
        _IconImage.color = Color.white;
        // Setting the font back to Normal undoes the Bold set by SetUpgradeFieldUpgrading.
        _NameText.color = Color.white; _NameText.fontStyle = FontStyle.Normal;
        _DescriptionText.color = Color.white; _DescriptionText.fontStyle = FontStyle.Normal;
        _BuyButton.interactable = true;
        _ButtonText.color = Color.white;
        _ButtonCostText.color = Color.white;
        _ButtonCostDiamondImage.sprite = _UIUpgradeScreen.DiamondSprite;
    }
    void SetUpgradeFieldUpgrading()
    {
        _IconImage.color = _UIUpgradeScreen.UpgradeUpgradingColor;
        _NameText.color = _UIUpgradeScreen.UpgradeUpgradingColor; _NameText.fontStyle = FontStyle.Bold;
        _DescriptionText.color = _UIUpgradeScreen.UpgradeUpgradingColor; _DescriptionText.fontStyle = FontStyle.Bold;
    }
    public void ActivateViaBuying()
    {
        // Re-runs the full Setup with the stored indices and forces the unlocked look.
        Setup(_upgrade, true, _ballNr, _upgradeNr);
    }
    public void Evt_BuyUpgrade()
    {
        // No purchase is taken while the screen is switching, so a second buy cannot start before
        // the first animation has finished.
        if (_UIUpgradeScreen.IsSwitching)
            return;

        if (PlayerUpgradesController.BuyUpgrade(_ballNr, _upgradeNr))
        {
            if (_ballNr != -1)
            {
                AnalyticsWrapper.Event_BallUpgrade(PrefabController.Balls[_ballNr].BallName,
                string.Empty+ PlayerUpgradesController.Balls[_ballNr].BallUpgrades[_upgradeNr].name +"_"+ PlayerUpgradesController.PersistentData._ballUpgradeLevels[_ballNr]._upgradeLevels[_upgradeNr]);
            }
            else
            {
                AnalyticsWrapper.Event_GlobalUpgrade(PlayerUpgradesController.GlobalUpgrades[_upgradeNr].UpgradeName +
                string.Empty + PlayerUpgradesController.PersistentData._globalUpgradeLevels[_upgradeNr]);
            }

            // These steps run only when BuyUpgrade reports success; a failed purchase leaves the
            // row unchanged.
            SetUpgradeFieldUpgrading();
            _UIUpgradeScreen.UpgradeBought();
            _MainAnimator.SetTrigger("Buy");
        }
    }
    public void TutorialBuy()
    {
        // Sends pointer enter and down events so the button shows its pressed state, as if the
        // player had tapped it.
        ExecuteEvents.Execute<IPointerEnterHandler>(_UpgradeButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute<IPointerDownHandler>(_UpgradeButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);

        // Grants exactly the upgrade's cost first, so the purchase that follows can succeed.
        UI.instance.AddCoin(PlayerUpgradesController.UpgradeCost(_ballNr, _upgradeNr));
        Evt_BuyUpgrade();

        // The release is called by name, so renaming ReleaseTutorialBuy stops the button from ever
        // being released.
        Invoke("ReleaseTutorialBuy", 0.1f);

    }
    void ReleaseTutorialBuy()
    {
        ExecuteEvents.Execute<IPointerUpHandler>(_UpgradeButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);

    }
    public void Evt_StartFillingProgressBar()
    {
        // Stops any fill that is still running so that two coroutines never write fillAmount at
        // once.
        if (_fillProgressBarCoroutine != null)
        {
            StopCoroutine(_fillProgressBarCoroutine);
        }

        _fillProgressBarCoroutine = FillProgressBarCoroutine(PlayerUpgradesController.CurrentUpgradeBasedOnLevelPercentage(_ballNr, _upgradeNr));
        StartCoroutine(_fillProgressBarCoroutine);
    }
    IEnumerator FillProgressBarCoroutine(float target, float time = 1.04f)
    {
        // Step is the fill change per second: filling from 0.2 to 0.6 over 1.04 s gives about
        // 0.385 per second.
        float step = (target - _ProgressPercentImage.fillAmount) / time;
        Vector3 scaleTarget = Vector3.one * 1.025f;
        while (time > 0)
        {
            // Moves the scale a fraction of the gap each frame, so the row eases towards 1.025 and
            // does not reach it exactly.
            transform.localScale = Vector3.Lerp(transform.localScale, scaleTarget, Time.deltaTime);
            _ProgressPercentImage.fillAmount = Mathf.MoveTowards(_ProgressPercentImage.fillAmount, target, Time.deltaTime * step);

            time -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the target in case frame timing left the bar slightly short.
        _ProgressPercentImage.fillAmount = target;

        _MainAnimator.SetTrigger("FinishBuying");
        yield return new WaitForSeconds(0.1f);

        // Texts and colors are refreshed only after the short wait that follows the FinishBuying
        // trigger.
        SetDescriptionsAndButton();
        SetUpgradeFieldActive();

        transform.localScale = Vector3.one;

        PlayerTutorial.HomeTutorial();
        _UIUpgradeScreen.Switched();
    }
}
