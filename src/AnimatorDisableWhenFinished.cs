/*
 * Offers four parameterless methods that deactivate or destroy either this component's own
 * GameObject or the serialized _TargetGameObject.
 */
using UnityEngine;

public class AnimatorDisableWhenFinished : MonoBehaviour {
    [SerializeField]
    GameObject _TargetGameObject;

    public void Evt_DisableObject() {
        gameObject.SetActive(false);
    }

    public void Evt_DestroyObject() {
        Destroy(gameObject);
    }

    public void Evt_DisableTargetObject() {
        _TargetGameObject.SetActive(false);
    }

    public void Evt_DestroyTargetObject() {
        Destroy(_TargetGameObject);
    }
}
