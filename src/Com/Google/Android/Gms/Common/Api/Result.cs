/*
 * Base contract for API results: every result exposes its Status.
 */
namespace Com.Google.Android.Gms.Common.Api {
	public interface Result {
		Status getStatus();
	}
}
