/*
 * Counts a timer down each frame and, while it runs, can move the object, print the remaining time
 * and fade its text, image, sprite or mesh. When time runs out, the GameObject is deactivated and
 * the timer resets, so re-enabling restarts the countdown from _StartTimer. SetTimer and
 * SetMovementVector let calling code change the duration and drift.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeactivateAfterTime : MonoBehaviour {
    [SerializeField]
    RectTransform _Position;
    [SerializeField]
    float _StartTimer = 0.5f;
    float _timer = 0.5f;
    [SerializeField]
    DestroyAfterTimeType _WayOfHandling;
    [SerializeField]
    Text _Txt;
    [SerializeField]
    UnityEngine.UI.Image _Img;
    [SerializeField]
    SpriteRenderer _Sprite;
    [SerializeField]
    MeshRenderer _Mesh;
    [SerializeField]
    bool _MovementWorldSpaceSelf;
    [SerializeField]
    Vector3 _MovementVector;

    void Start() {
        _timer = _StartTimer;
        if (_WayOfHandling == DestroyAfterTimeType.showInText || _WayOfHandling == DestroyAfterTimeType.showInBoth) {
            if (_Txt == null)
            {
                Debug.LogError("No required text!");
            }
        }
        else if (_WayOfHandling == DestroyAfterTimeType.showInTransparency && _Txt == null && _Img == null && _Sprite == null && _Mesh == null) {
            Debug.LogError("No required text or image!");
        }
    }

	// Update is called once per frame
	void Update () {
        _timer -= Time.deltaTime ;
        if (_MovementVector != Vector3.zero) {
            if (_Position != null)
            {
                // A UI element moves through anchoredPosition using only the vector's x and y.
                // Otherwise the transform moves along world axes, or along its own right, up and
                // forward axes when _MovementWorldSpaceSelf is set.
                _Position.anchoredPosition += (Vector2)_MovementVector * Time.deltaTime;
            }
            else {
                if (_MovementWorldSpaceSelf == false)
                {
                    transform.position += _MovementVector * Time.deltaTime;
                }
                else
                {
                    transform.position += (transform.forward * _MovementVector.z + transform.up * _MovementVector.y + transform.right * _MovementVector.x) * Time.deltaTime;
                }
            }
        }

        if (_WayOfHandling == DestroyAfterTimeType.showInText || _WayOfHandling == DestroyAfterTimeType.showInBoth)
        {
            // The "00.00" format pads to two integer digits and two decimals, so 1.234 seconds
            // shows as "01.23".
            _Txt.text = _timer.ToString("00.00");
        }

        if (_WayOfHandling == DestroyAfterTimeType.showInTransparency || _WayOfHandling == DestroyAfterTimeType.showInBoth)
        {
            if (_Img != null)
            {
                Color newColour = _Img.color;
                // Alpha is the fraction of time left: with _StartTimer 0.5 and _timer 0.25 it is
                // 0.5, reaching 0 at deactivation.
                newColour.a = _timer / _StartTimer;
                _Img.color = newColour;
            }
            if (_Sprite != null)
            {
                Color newColour = _Sprite.color;
                newColour.a = _timer / _StartTimer;
                _Sprite.color = newColour;
                // The sprite material's _Color is set too, so a shader reading that property fades
                // along with the renderer colour.
                _Sprite.material.SetColor("_Color", newColour);
            }
            if (_Txt != null) {
                Color newColour = _Txt.color;
                newColour.a = _timer / _StartTimer;
                _Txt.color = newColour;
            }
            if (_Mesh != null) {
                Color newColour = _Mesh.material.GetColor("_Color");
                newColour.a = _timer / _StartTimer;
                _Mesh.material.SetColor("_Color", newColour);
            }
        }

        if (_timer <= 0) {
            gameObject.SetActive(false);
            // Resetting here means the object runs a full countdown again the next time it is
            // activated.
            _timer = _StartTimer;
        }
    }

    public void SetTimer (float time) {
        // Both values are set so the fade ratio starts at 1 for the new duration.
        _timer = time;
        _StartTimer = time;
    }

    public void SetMovementVector (Vector3 movementVector) {
        _MovementVector = movementVector;
    }
    
}
