/*
 * Tonemapping modes: Disabled is 0, and the three curves follow as 1 to 3.
 */
namespace AmplifyColor
{
	public enum Tonemapping
	{
		Disabled,
		Photographic,
		FilmicHable,
		FilmicACES
	}
}
