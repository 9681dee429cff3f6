/*
 * Internal hooks a platform implementation supplies: building the native configuration from client
 * settings, creating a token client (optionally reset), and fetching player stats through a
 * callback.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames {
    internal interface IClientImpl {
	    PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
	    TokenClient CreateTokenClient(bool reset);
		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
