/*
 * One pooled hit-score text. Init shows the points at the hit in the room (parented to the World's
 * temporary objects, from where PoolingController.RescueCritters takes it back), with the given
 * animation and the look of the combo level. A DeactivateAfterTime on the prefab hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitScoreController : MonoBehaviour
{
    [SerializeField] private Text _Text;

    [SerializeField] private Animator _Animator;

    public void Init(int score, RuntimeAnimatorController animationController, Vector3 position, FontType fontType)
    {
        gameObject.SetActive(false);

        transform.SetParent(World.instance.TemporaryObjectsParent, true);
        transform.position = position;

        _Text.text = score.ToString();

        if (fontType == FontType.combo0)
        {
            _Text.fontStyle = FontStyle.Normal;
        }
        else if (fontType == FontType.combo1)
        {
            _Text.fontStyle = FontStyle.Bold;
        }
        else
        {
            _Text.fontStyle = FontStyle.BoldAndItalic;
        }

        _Animator.runtimeAnimatorController = animationController;

        gameObject.SetActive(true);
    }
}
