// Stand-in for Google Play services Java-binding types the Play Games plug-in files name (sign-in service): type only.
// The interfaces Result and ResultCallback<R> live in src/Com/Google/Android/Gms/Common/Api.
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
