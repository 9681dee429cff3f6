/*
 * Shows a slide toggle's state by setting its animator's "State" bool, true for on and false for
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;

public class UIToggleSlide : MonoBehaviour
{    
    [SerializeField]
    private Animator _MainAnimator;

    public void Turn_Off()
    {
        _MainAnimator.SetBool("State", false);
    }

    public void Turn_On()
    {
        _MainAnimator.SetBool("State", true);
    }
}
