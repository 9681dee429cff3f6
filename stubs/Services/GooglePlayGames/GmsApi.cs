// Stands in for the Google Play services Java bindings (Com.Google.Android.Gms) that the first
// commit's Stats, Result and ResultCallback files name but do not declare. They cannot implement or
// constrain by those src interfaces (this project is built before src); no code calls into them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
