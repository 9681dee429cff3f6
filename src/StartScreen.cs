/*
 * The start screen's 3D part: the current theme's tower (ThemeScriptable.TowerPrefab), whose
 * TowerRoomButtons show which of its levels are locked, before that theme's background. The theme
 * arrows turn the towers: the neighbour theme's tower is spawned in the side slot, the pivot turns
 * that slot to the front, and then UIStartScreen is told. The towers show once the ShowTowers
 * tutorial is done. LoadRoom is the step from the start screen into the World's room.
 */
using System.Collections;
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    public enum TowerSlot
    {
        left,
        current,
        right
    }

    public static StartScreen Instance = null;

    /// <summary>
    /// The slots are children of the pivot, indexed by TowerSlot; a side slot is turned about the
    /// pivot by its localRotation, so turning the pivot back by that rotation brings it to the front.
    /// </summary>
    [SerializeField] private Transform _TowersPivot;
    [SerializeField] private Transform[] _TowerSlots;
    [SerializeField] private float _RotationTime = 0.5f;

    private GameObject[] _towers = new GameObject[3];

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        RespawnTower(ProgressStateController.CurrentThemeNr, TowerSlot.current);
    }

    public void RespawnTower(int themeNr, TowerSlot slot)
    {
        if (_towers[(int)slot] != null)
        {
            Destroy(_towers[(int)slot]);
        }

        GameObject tower = Instantiate(ProgressStateController.ThemesInProgressOrder[themeNr].TowerPrefab, _TowerSlots[(int)slot]);
        tower.transform.localPosition = Vector3.zero;
        tower.transform.localRotation = Quaternion.identity;
        _towers[(int)slot] = tower;

        if (slot == TowerSlot.current)
        {
            PlayerMain.instance.TurnOnBackgroundStuff(themeNr);
        }

        TowerRoomButton[] roomButtons = tower.GetComponentsInChildren<TowerRoomButton>(true);
        for (int i = 0; i < roomButtons.Length; i++)
        {
            roomButtons[i].Setup(i, !ProgressStateController.PersistentData._themeProgresses[themeNr]._levelProgress[i]._unlocked);
        }

        _TowersPivot.gameObject.SetActive(PlayerTutorial.ShowTowers);
    }

    public static void RotateThemeLeft()
    {
        Instance.StartCoroutine(Instance.RotateCoroutine(TowerSlot.left, ProgressStateController.CurrentThemeNr - 1));
    }

    public static void RotateThemeRight()
    {
        Instance.StartCoroutine(Instance.RotateCoroutine(TowerSlot.right, ProgressStateController.CurrentThemeNr + 1));
    }

    private IEnumerator RotateCoroutine(TowerSlot slot, int themeNr)
    {
        RespawnTower(themeNr, slot);

        Quaternion startRotation = _TowersPivot.localRotation;
        Quaternion targetRotation = Quaternion.Inverse(_TowerSlots[(int)slot].localRotation);
        float time = 0f;

        while (time < _RotationTime)
        {
            yield return null;
            time += Time.deltaTime;

            _TowersPivot.localRotation = Quaternion.Slerp(startRotation, targetRotation, time / _RotationTime);
        }

        _TowersPivot.localRotation = Quaternion.identity;

        RespawnTower(themeNr, TowerSlot.current);
        Destroy(_towers[(int)slot]);
        _towers[(int)slot] = null;

        if (slot == TowerSlot.left)
        {
            UIStartScreen.SwitchedLeft();
        }
        else
        {
            UIStartScreen.SwitchedRight();
        }
    }

    /// <summary>
    /// Reached when the camera has moved from the start screen to the room: the towers go and the
    /// ball is shot into the World's current room.
    /// </summary>
    public static void LoadRoom()
    {
        Instance.gameObject.SetActive(false);

        PlayerMain.instance.ShootAfterDelay(0.5f);
    }
}
