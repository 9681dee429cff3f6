/*
 * Shows or hides its own GameObject on request.
 */
using UnityEngine;

public class ThemeBackground : MonoBehaviour
{
    public void TurnOn()
    {
        gameObject.SetActive(true);
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
