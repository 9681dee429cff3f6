/*
 * Builds and runs an upgrade screen showing a "global" entry followed by a row of ball meshes,
 * with the upgrade list of whichever is selected in a scrolling bottom panel. ReadyCollection must
 * run first: it sizes a pool of upgrade fields to the longest upgrade list, spawns the global mesh
 * and one mesh per ball along the x axis, selects global and hides the screen. The selection index
 * _currentBall is -1 for global and 0 to n-1 for balls; it drives mesh sizes and positions, the
 * header, the arrow buttons and which upgrades the fields show. Swipes reported by
 * UpgradeScreenDrag move a target x that Update eases the mesh holder toward, and
 * UIUpgradeScreenScaleTrigger selects whichever mesh enters its trigger. Animator events relayed
 * by UIUpgradeScreenAnimatorTrigger refill the list while the panel is off screen and clear the
 * _switching lock, which blocks input during transitions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIUpgradeScreen : MonoBehaviour
{
    [SerializeField] private CanvasGroup _MainCanvasGroup;
    [SerializeField] private Text _UpgradeListName;
    [SerializeField] private Animator _MainAnimator;
    [SerializeField] private Transform _MiddleBall;
    [SerializeField] private AnimationClip _Intro;
    [SerializeField] private AnimationClip _Outro;

    /// <summary>
    /// Sizes for unselected, neighbouring and selected meshes; a ball's home slot is x = (index +
    /// 1) * _DistanceBetweenBalls and global sits at x = 0, so with 150 ball 2 rests at 450.
    /// </summary>
    [SerializeField] private Vector3 _SmallObjectScale = Vector3.one * 30;
    [SerializeField] private Vector3 _MediumObjectScale = Vector3.one * 50;
    [SerializeField] private Vector3 _BigObjectScale = Vector3.one * 84;
    [SerializeField] private float _DistanceBetweenBalls = 150f;


    public CanvasGroup MainCanvasGroup => _MainCanvasGroup;
    [SerializeField] private GameObject _UpgradeFieldBase;

    [SerializeField] private Transform _GlobulAndBallsHolder;
    /// <summary>
    /// Target local position for the holder; its x stays between 0 (global centred) and minus the
    /// last ball's x, and Update eases the holder toward it.
    /// </summary>
    private Vector3 _currentPosition;
    private float _lastVelocity;
    /// <summary>
    /// True while a list slide or buy animation runs; blocks ExitButton, the arrow buttons and
    /// buying.
    /// </summary>
    private bool _switching;

    [SerializeField] private Image _SpecialIcon;
    [SerializeField] private Text _BallName;
    [SerializeField] private Button _BallListLeftArrowButton;
    [SerializeField] private Button _BallListRightArrowButton;
    [SerializeField] private GridLayoutGroup _BottomGrid;
    [SerializeField] private Animator _BottomPanelAnimator;
    [SerializeField] private RectTransform _BottomRectTransform;

    // BOTTOM PANEL INACTIVE STUFF
    [SerializeField] private Text _UpgradeScreenBottomTitleText;


    [SerializeField] private Color _InactiveUpgradeColor;
    [SerializeField] private Color _InactiveUpgradeButtonTextColor;
    [SerializeField] private Color _UpgradeUpgradingColor;
    [SerializeField] private Sprite _DiamondSprite;
    [SerializeField] private Sprite _InactiveDiamondSprite;

    [SerializeField] private ScrollRect _BottomScrollRect;
    
    public Color InactiveUpgradeColor => _InactiveUpgradeColor;
    public Color InactiveUpgradeButtonTextColor => _InactiveUpgradeButtonTextColor;
    public Sprite DiamondSprite => _DiamondSprite;
    public Sprite InactiveDiamondSprite => _InactiveDiamondSprite;
    public bool IsSwitching => _switching;


    [SerializeField] private Image _BallGlowImage;

    // Unlock Button transparency
    [SerializeField] private CanvasGroup _UnlockButtonCanvasGroup;
    [SerializeField] private Text _UnlockButtonCostText;

    [SerializeField] private Animator _NewBallTextAnimator;
    [SerializeField] private Animator _BuyBallAnim;
    [SerializeField] private Animator _UpgradeBallAnim;
    [SerializeField] private GameObject _LockPrefab;
    [SerializeField] private GameObject _LockOpenPrefab;
    public Color UpgradeUpgradingColor => _UpgradeUpgradingColor;

    private UIUpgradeField[] _upgradeFields;
    
    
    /// <summary>
    /// -1 means the global entry is selected; 0 and up index PlayerUpgradesController.Balls and
    /// _ballMeshes alike.
    /// </summary>
    private int _currentBall = -1;


    public PlayerUpgradeScriptable[] CurrentUpgradeList
    {
        get
        {
            if (_currentBall == -1)
            {
                return PlayerUpgradesController.GlobalUpgrades;
            }
            else
            {
                return PlayerUpgradesController.Balls[_currentBall].BallUpgrades;
            }
        }
    }

    private GlobulAnimator _globalMesh;
    private PlayerBallMesh[] _ballMeshes;
    private GameObject[] _ballLockMeshes;
    /// <summary>
    /// Selection the list was last filled for; AnimateUpgradeListBasedOnPos compares against it to
    /// choose the slide direction.
    /// </summary>
    private int _lastBallBeforeDrag = -1;
    private bool _currentBallUnlocked = true;
    /// <summary>
    /// Set while a drag is in motion and cleared when it stops; blocks the arrow buttons so they
    /// can't fight a swipe.
    /// </summary>
    private bool _hasVelocity = false;
    private GameObject _currentOpenLock;
    public float OutroLength => _Outro.length;
    /// <summary>
    /// False during buy and upgrade animations, making BallDragVelocity ignore swipes.
    /// </summary>
    private bool _swipeOn = true;

    void Start()
    {
        // Makes each grid cell as wide as the bottom panel so every upgrade field spans the full
        // width.
        Vector2 size = _BottomGrid.cellSize;
        size.x = _BottomRectTransform.rect.width;
        _BottomGrid.cellSize = size;

        // Starts the target at the holder's current spot so Update doesn't pull it anywhere on the
        // first frames.
        _currentPosition = _GlobulAndBallsHolder.transform.localPosition;
    }

    private void TurnOffGrid()
    {
        _BottomGrid.enabled = false;
    }

    public void EnterButton()
    {
        // Clears both input locks so arrows and exit respond on entry, then refills the list for
        // the current selection.
        _switching = false;
        _hasVelocity = false;
        UpdateUpgradeList();
        UI.FadeIn_Transparency_CanvasGroup(_MainCanvasGroup, _Intro.length);
        // Invoke finds the method by its string name, so renaming BuyUpgradeTutorial silently
        // stops the call; it runs just after the intro fade ends.
        Invoke("BuyUpgradeTutorial", _Intro.length + 0.1f);

        _swipeOn = true;

    }

    private void BuyUpgradeTutorial()
    {
        PlayerTutorial.ScoreMultUpgradeTutorial();
    }

    public void ExitButton()
    {
        // Ignored mid-transition; when a ball is selected and unlocked it becomes the active ball
        // by its prefab ID, otherwise the active ball is left as it was.
        if (!_switching)
        {
            if (_currentBall != -1)
            {
                if (PlayerUpgradesController.Balls[_currentBall].Unlocked)
                    UI.instance.SetBall(PlayerUpgradesController.Balls[_currentBall].IDInPrefabController);
            }

            _MainAnimator.SetTrigger("Outro");
            UI.FadeOut_Transparency_CanvasGroup(_MainCanvasGroup, _Outro.length);
        }
    }

    public void SetCurrentBallStandardFromTutorial()
    {
        // Only sets the index; meshes, header and list are not refreshed here.
        _currentBall = 0;
    }
    public void BuyFirstUpgradeFromTutorial()
    {
        // Relies on ReadyCollection having filled _upgradeFields.
        _upgradeFields[0].TutorialBuy();
    }

    public void ReadyCollection()
    {
        _currentBall = -1;

        // The pool is sized to the longest list, e.g. global 4, balls 3 and 6 gives 6 fields; at
        // least one list must be non-empty or index 0 below is out of range.
        int maxLength = PlayerUpgradesController.GlobalUpgrades.Length;
        for (int i = 0; i < PlayerUpgradesController.Balls.Length; i++)
        {
            if (PlayerUpgradesController.Balls[i].BallUpgrades.Length > maxLength)
            {
                maxLength = PlayerUpgradesController.Balls[i].BallUpgrades.Length;
            }
        }


        _upgradeFields = new UIUpgradeField[maxLength];
        // Field 0 is the template already in the scene; clones share its parent so they fall into
        // the same grid.
        _upgradeFields[0] = _UpgradeFieldBase.GetComponent<UIUpgradeField>();

        GameObject temp;
        for (int i = 1; i < _upgradeFields.Length; i++)
        {
            // INSTANTIATE INSTANCE
            temp = Instantiate(_UpgradeFieldBase, _UpgradeFieldBase.transform.parent);
            _upgradeFields[i] = temp.GetComponent<UIUpgradeField>();
        }


        temp = Instantiate(PlayerUpgradesController.GlobalMeshPrefab, _GlobulAndBallsHolder);

        _globalMesh = temp.GetComponent<GlobulAnimator>();
        _globalMesh.transform.localPosition = Vector3.zero;
        _globalMesh.transform.localRotation = Quaternion.identity;

        _globalMesh.transform.localScale = _SmallObjectScale;
        // The BoxCollider lets UIUpgradeScreenScaleTrigger detect this mesh; balls get the same
        // collider and layer 13.
        _globalMesh.gameObject.AddComponent<BoxCollider>();
        _globalMesh.gameObject.layer = 13;


        _ballMeshes = new PlayerBallMesh[PlayerUpgradesController.Balls.Length];
        _ballLockMeshes = new GameObject[PlayerUpgradesController.Balls.Length];
        for (int i = 0; i < _ballMeshes.Length; i++)
        {
            // INSTANTIATE INSTANCE
            temp = Instantiate(PlayerUpgradesController.Balls[i].BallMesh, _GlobulAndBallsHolder);
            _ballMeshes[i] = temp.GetComponent<PlayerBallMesh>();
            _ballMeshes[i].UpgradeScreenMesh();

            _ballMeshes[i].transform.localScale = _SmallObjectScale;
            // Ball i at its home slot, e.g. index 0 at 1 * spacing, leaving x = 0 for the global
            // mesh.
            _ballMeshes[i].transform.localPosition = Vector3.zero + (i + 1) * Vector3.right * _DistanceBetweenBalls;
            _ballMeshes[i].transform.localRotation = Quaternion.identity;
            _ballMeshes[i].gameObject.AddComponent<BoxCollider>();
            _ballMeshes[i].gameObject.layer = 13;

            // Locked balls look deactivated and carry a lock child at their centre; entries stay
            // null for unlocked balls.
            if (!PlayerUpgradesController.Balls[i].Unlocked)
            {
                _ballMeshes[i].LookDeactivated();

                _ballLockMeshes[i] = Instantiate(_LockPrefab, _ballMeshes[i].transform);
                _ballLockMeshes[i].transform.localScale = Vector3.one; 
                _ballLockMeshes[i].transform.localPosition = Vector3.zero;
            }
        }

        // Hidden and not clickable at start because the global entry, which needs no unlocking, is
        // selected next.
        _UnlockButtonCanvasGroup.alpha = 0f;
        _UnlockButtonCanvasGroup.interactable = false;

        SetCurrentGlobal();

        UpdateUpgradeList();

        // Stays inactive until the screen is opened.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        MoveToCurrentBall();
    }

    public void UpdateUpgradeList()
    {
        // Left arrow is off at global, right arrow off at the last ball, both on between.
        if (_currentBall == -1)
        {
            _BallListLeftArrowButton.interactable = false;
            _BallListRightArrowButton.interactable = true;
        }
        else if (_currentBall >= _ballMeshes.Length - 1)
        {
            _BallListLeftArrowButton.interactable = true;
            _BallListRightArrowButton.interactable = false;
        }
        else
        {
            _BallListLeftArrowButton.interactable = true;
            _BallListRightArrowButton.interactable = true;
        }

        bool unlocked;
        if (_currentBall == -1)
        {
            unlocked = true;
        }
        else
        {
            unlocked = PlayerUpgradesController.Balls[_currentBall].Unlocked;
        }

        // Stretches the panel's bottom edge by n rows of cell plus spacing, minus the trailing
        // spacing: cell 100, spacing 10, 5 upgrades gives -(110 * 5 - 10) = -540; the scroll is
        // then reset to the top.
        _BottomRectTransform.offsetMin = new Vector2(0f, -((_BottomGrid.cellSize.y + _BottomGrid.spacing.y) * CurrentUpgradeList.Length - _BottomGrid.spacing.y));
        _BottomScrollRect.verticalNormalizedPosition = 1f;


        // Fields beyond the current list are hidden; each shown field gets its upgrade, the lock
        // state, the owner index and its row.
        for (int i = 0; i < _upgradeFields.Length; i++)
        {
            if (i < CurrentUpgradeList.Length)
            {
                _upgradeFields[i].Setup(CurrentUpgradeList[i], unlocked, _currentBall, i);
            }
            else
            {
                _upgradeFields[i].gameObject.SetActive(false);
            }
        }

        if (unlocked)
        {
           
            _UpgradeScreenBottomTitleText.color = Color.white;

            // The 0.5 alpha test starts a fade only when the button must change from shown to
            // hidden or back.
            if (_UnlockButtonCanvasGroup.alpha > 0.5f)
                UI.FadeOut_Transparency_CanvasGroup(_UnlockButtonCanvasGroup, 0.1f);
        }
        else
        {
            // Locked ball: shows its diamond price and dims the title.
            _UnlockButtonCostText.text = PlayerUpgradesController.Balls[_currentBall].BallSkinDiamondCost.ToString();
           
            _UpgradeScreenBottomTitleText.color = InactiveUpgradeColor;

            if (_UnlockButtonCanvasGroup.alpha < 0.5f)
                UI.FadeIn_Transparency_CanvasGroup(_UnlockButtonCanvasGroup, 0.1f);
        }
        // Marks the list as matching this selection, so a later drag or arrow press compares
        // against it.
        _lastBallBeforeDrag = _currentBall;
    }

    /// <summary>
    /// Animator event fired while the panel is off screen, so the contents swap out of view.
    /// </summary>
    public void UpgradeListOutOfScreen()
    {
        UpdateUpgradeList();
    }

    public void UpgradeListSwitched()
    {
        // Animator event at the end of the slide, releasing the input lock.
        _switching = false;
    }



    public void StartDrag()
    {
        _hasVelocity = true;
        
    }

    public void BallDragVelocity(Vector2 velocity)
    {
        if (_swipeOn)
        {
            // Adds scaled swipe x to the target, clamped between the last ball's slot and 0; with
            // 3 balls at spacing 150 the range is [-450, 0].
            _currentPosition.x += velocity.x;


            if (_currentPosition.x > 0)
            {
                _currentPosition.x = 0;
            }
            else if (_currentPosition.x < -_ballMeshes[_ballMeshes.Length - 1].transform.localPosition.x)
            {
                _currentPosition.x = -_ballMeshes[_ballMeshes.Length - 1].transform.localPosition.x;
            }

            _hasVelocity = true;
        }
    }

    public void Stopped()
    {
        // Snaps the target onto the selected slot; UpgradeScreenDrag calls this every frame the
        // scroll velocity is zero.
        SetCurrentPositionBasedOnBall();
        _hasVelocity = false;
    }

    private void MoveToCurrentBall()
    {
        // Moves a fixed share of the remaining distance each frame, about 8% at 60 fps, so motion
        // slows as it nears the target.
        _GlobulAndBallsHolder.localPosition = Vector3.Lerp(_GlobulAndBallsHolder.localPosition, _currentPosition, Time.deltaTime * 5f);
    }


    public void SetCurrentBall(PlayerBallMesh newOne)
    {
        // Finds the mesh's index by reference; that index is then selected.
        int nr = 0;
        for (nr = 0; nr < _ballMeshes.Length; nr++)
        {
            if (_ballMeshes[nr] == newOne)
                break;
        }
        SetCurrentBall(nr);
    }

    public void SetCurrentGlobal()
    {
        SetCurrentBall(-1);
    }

    public void SetCurrentBall(int nr)
    {
        // Shrinks the old selection and its neighbours back to home slots before growing the new
        // one; -2 and indexes past the last ball are skipped by the resize methods.
        MakeBallSmall(_currentBall - 1);
        MakeBallSmall(_currentBall + 1);
        MakeBallSmall(_currentBall);

        _currentBall = nr;

        MakeBallBig(_currentBall);

        // Neighbours grow medium and move a third of the spacing toward the selection: with 150,
        // selecting ball 0 (x 150) puts global at 50 and ball 1 at 250.
        MakeBallMedium(_currentBall - 1, true);
        MakeBallMedium(_currentBall + 1, false);
      
        if (nr == -1)
        {
            _SpecialIcon.sprite = PlayerUpgradesController.GlobalIcon;
            _BallName.text = "GLOBAL";
        }
        else
        {
            _SpecialIcon.sprite = PlayerUpgradesController.Balls[_currentBall].BallSpecialScriptable.BallSpecialIcon;
            _BallName.text = PlayerUpgradesController.Balls[_currentBall].BallName;
        }

        // Glow fades to full over 0.1 s for global or an unlocked ball and to zero for a locked
        // one.
        if (_currentBall == -1)
        {
            UI.FadeToAlpha(_BallGlowImage, 0.1f, 1f);
        }
        else if (PlayerUpgradesController.Balls[_currentBall].Unlocked)
        {
            UI.FadeToAlpha(_BallGlowImage, 0.1f, 1f);
        }
        else
        {
            UI.FadeToAlpha(_BallGlowImage, 0.1f, 0);
        }
    }


    private void NextBall()
    {
        // Stops at the last ball; the bottom panel slides left, whereas PreviousBall slides it
        // right and stops at global.
        if (_currentBall < _ballMeshes.Length - 1)
        {
            SetCurrentBall(_currentBall + 1);
            _BottomPanelAnimator.SetTrigger("MoveLeft");
        }
    }

    private void PreviousBall()
    {
        if (_currentBall > -1)
        {
            SetCurrentBall(_currentBall - 1);
            _BottomPanelAnimator.SetTrigger("MoveRight");
        }
    }



    public void VelocityStopped()
    {
        // Called once when swipe inertia ends: parks on the selected slot and slides the list if
        // the selection changed.
        SetCurrentPositionBasedOnBall();
        AnimateUpgradeListBasedOnPos();
    }

    /// <summary>
    /// Where I stopped
    /// </summary>
    private void SetCurrentPositionBasedOnBall()
    {
        if (_currentBall >= 0)
        {
            // Negative so the selected ball lands at the holder's original x, e.g. ball 1 with
            // spacing 150 gives -300.
            _currentPosition.x = -(_currentBall + 1) * _DistanceBetweenBalls;
        }
        else if (_currentBall == -1)
        {
            _currentPosition.x = 0;
        }
    }

    private void AnimateUpgradeListBasedOnPos()
    {

        // Clears both triggers first so a pending one from an earlier press can't play a second
        // slide.
        _BottomPanelAnimator.ResetTrigger("MoveRight");
        _BottomPanelAnimator.ResetTrigger("MoveLeft");
        // Same selection: nothing to animate and no lock. A higher index slides left, a lower one
        // right, and _switching holds until UpgradeListSwitched.
        if (_lastBallBeforeDrag == _currentBall)
        {
        }
        else if (_lastBallBeforeDrag < _currentBall)
        {
            _BottomPanelAnimator.SetTrigger("MoveLeft");

            _switching = true;
        }
        else
        {
            _BottomPanelAnimator.SetTrigger("MoveRight");

            _switching = true;
        }
    }

    private void MakeBallSmall(int nr)
    {
        // -2 is the left neighbour of global and has no mesh; indexes past the last ball are
        // ignored the same way.
        if (nr == -2)
        {
            return;
        }
        else if (nr == -1)
        {
            // Scales over 0.05 s and returns to the home slot over 0.1 s.
            _globalMesh.UpgradeScreenScaleTo(_SmallObjectScale, 0.05f);
            _globalMesh.UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls, 0.1f);
        }
        else
        {
            if (nr < _ballMeshes.Length)
            {
                _ballMeshes[nr].UpgradeScreenScaleTo(_SmallObjectScale, 0.05f);
                _ballMeshes[nr].UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls, 0.1f);
            }
        }
    }

    private void MakeBallMedium(int nr, bool left)
    {
        if (nr == -2)
        {
            return;
        }
        else if (nr == -1)
        {
            _globalMesh.UpgradeScreenScaleTo(_MediumObjectScale, 0.05f);
            // left means nr sits left of the selection, so it shifts right by a third of the
            // spacing; otherwise it shifts left.
            if (left)
            {
                _globalMesh.UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls +_DistanceBetweenBalls / 3f * Vector3.right, 0.1f);
            }
            else
            {
                _globalMesh.UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls - _DistanceBetweenBalls / 3f * Vector3.right, 0.1f);
            }
        }
        else
        {
            if (nr < _ballMeshes.Length)
            {
                _ballMeshes[nr].UpgradeScreenScaleTo(_MediumObjectScale, 0.05f);
                if (left)
                {
                    _ballMeshes[nr].UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls + _DistanceBetweenBalls / 3f * Vector3.right, 0.1f);
                }
                else
                {
                    _ballMeshes[nr].UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls - _DistanceBetweenBalls / 3f * Vector3.right, 0.1f);
                }
            }
        }
    }

    private void MakeBallBig(int nr)
    {
        if (nr == -2)
        {
            return;
        }
        else if (nr == -1)
        {
            _globalMesh.UpgradeScreenScaleTo(_BigObjectScale, 0.05f);
            // The selected mesh sits exactly at its home slot.
            _globalMesh.UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls, 0.1f);
        }
        else
        {
            if (nr < _ballMeshes.Length)
            {
                _ballMeshes[nr].UpgradeScreenScaleTo(_BigObjectScale, 0.05f);
                _ballMeshes[nr].UpgradeScreenMoveTo(Vector3.zero + (nr + 1) * Vector3.right * _DistanceBetweenBalls, 0.1f);
            }
        }
    }

    // RIGHT AND LEFT BUTTON
    public void Evt_LeftBallArrow()
    {
        // Ignored during a slide or a moving drag; selection changes first so the position and
        // slide direction use the new index.
        if (!_switching)
            if (!_hasVelocity)
            {
                PreviousBall();
                SetCurrentPositionBasedOnBall();
                AnimateUpgradeListBasedOnPos();
            }
    }
    public void Evt_RightBallArrow()
    {
        if (!_switching)
            if (!_hasVelocity)
            {
                NextBall();
                SetCurrentPositionBasedOnBall();
                AnimateUpgradeListBasedOnPos();
            }
    }

  


    #region Evt_BUTTON
    public void Evt_BuyCurrentBall()
    {
        // Needs a ball, not global, selected; a failed purchase leaves everything unchanged.
        if (!_switching)
        {
            if (!PlayerUpgradesController.Balls[_currentBall].Unlocked)
            {
                bool boughtSuccessfully = UI.BuySkin(PlayerUpgradesController.Balls[_currentBall].IDInPrefabController);

                if (boughtSuccessfully)
                {
                    AnalyticsWrapper.Event_BallBought(PlayerUpgradesController.Balls[_currentBall].BallName);
                    int ballCount = 0;
                    // Counts owned balls as true entries in BallAvailability for analytics.
                    foreach (bool item in UI.instance.BallAvailability)
                    {
                        if (item)
                            ballCount++;
                    }
                    AnalyticsWrapper.Event_NumberOfBallsOwnedProperty(ballCount);

                    // Zero duration hides the unlock button at once.
                    UI.FadeOut_Transparency_CanvasGroup(_UnlockButtonCanvasGroup, 0f);

                    StartCoroutine(BuySkin_AnimationCoroutine());
                }
            }
            else
            {
                Debug.LogError("Buying skin you already have.");
            }
        }
        else if (_currentBall >= 0)
        {
            AnalyticsWrapper.Event_SelectedBallUserProperty(PlayerUpgradesController.Balls[_currentBall].BallName);
        }
    }
    #endregion

    IEnumerator BuySkin_AnimationCoroutine()
    {
        // Locks swipes and input; BallBoughtAnimationRespawnNewBall releases them when the buy
        // animation reaches that event.
        _swipeOn = false;
        _switching = true;

        _BuyBallAnim.gameObject.SetActive(true);

        _UpgradeScreenBottomTitleText.color = Color.white;
        // Swaps the closed lock for an open one on the same mesh.
        _currentOpenLock = Instantiate(_LockOpenPrefab, _ballMeshes[_currentBall].transform);
        _currentOpenLock.transform.localScale = Vector3.one;
        _currentOpenLock.transform.localPosition = Vector3.zero;
        Destroy(_ballLockMeshes[_currentBall]);

        

        yield return new WaitForSeconds(0.1f);

        int i = 0;
        // Activates one upgrade field per 0.1 s, top to bottom, then refills the list for the now
        // unlocked ball.
        while (i < CurrentUpgradeList.Length)
        {
            _upgradeFields[i].ActivateViaBuying();
            yield return new WaitForSeconds(0.1f);
            i++;
        }

        UpdateUpgradeList();
    }

  


    public void BallBoughtAnimationRespawnNewBall()
    {
        // Rebuilds the mesh from the ball's prefab, keeping its rotation and scale;
        // LookDeactivated is not applied to the new one.
        Quaternion rot = _ballMeshes[_currentBall].transform.localRotation;
        Vector3 scale = _ballMeshes[_currentBall].transform.localScale;
        Destroy(_ballMeshes[_currentBall].gameObject);

        GameObject temp;
        temp = Instantiate(PlayerUpgradesController.Balls[_currentBall].BallMesh, _GlobulAndBallsHolder);
        _ballMeshes[_currentBall] = temp.GetComponent<PlayerBallMesh>();
        _ballMeshes[_currentBall].UpgradeScreenMesh();

        _ballMeshes[_currentBall].transform.localScale = scale;
        _ballMeshes[_currentBall].transform.localPosition = Vector3.zero + (_currentBall + 1) * Vector3.right * _DistanceBetweenBalls;
        _ballMeshes[_currentBall].transform.localRotation = rot;
        // Collider and layer are re-added so the scale trigger still detects the new mesh.
        _ballMeshes[_currentBall].gameObject.AddComponent<BoxCollider>();
        _ballMeshes[_currentBall].gameObject.layer = 13;

        _swipeOn = true;
        _switching = false;

        if (_currentOpenLock != null)
            Destroy(_currentOpenLock);
    }

    public void Switched()
    {
        // Clears both locks set by UpgradeBought or the buy coroutine.
        _switching = false;
        _swipeOn = true;
    }

    public void CameraShake()
    {
        _MainAnimator.SetTrigger("Shake");
    }

    public void NewBallText()
    {
        // Zero width and height before activation, so the text starts from nothing when its
        // animation plays.
        _NewBallTextAnimator.transform.localScale = new Vector3(0, 0, 1);
        _NewBallTextAnimator.gameObject.SetActive(true);
    }

    public void UpgradeBought()
    {
        // Locks swipes and input while the upgrade animation plays.
        _switching = true;
        _swipeOn = false;
        _UpgradeBallAnim.gameObject.SetActive(true);
    }
}
