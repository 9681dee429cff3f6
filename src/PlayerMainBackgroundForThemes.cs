/*
 * Exposes the inspector-set theme background array to PlayerMain.
 */
using UnityEngine;

public class PlayerMainBackgroundForThemes : MonoBehaviour
{
	[SerializeField] private ThemeBackground[] _ThemeBackgrounds;
	public ThemeBackground[] ThemeBackgrounds => _ThemeBackgrounds;
}
