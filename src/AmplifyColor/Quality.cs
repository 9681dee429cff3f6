/*
 * Two quality levels in the AmplifyColor namespace: Mobile 0, Standard 1.
 */
namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}
}
