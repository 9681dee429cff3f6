/*
 * Declares a progress-report callback and the token client contract. Flags choose whether email,
 * auth code and ID token are requested, FetchTokens takes an Action callback, and the getters
 * return the email, auth code and ID token.
 */
using System;

namespace GooglePlayGames {
    internal delegate void ReportProgress(
        string id, 
        double progress, 
        Action<bool> callback);

    internal interface TokenClient {
        string GetEmail();
        string GetAuthCode();
        string GetIdToken();
        void Signout();
        void SetRequestAuthCode(bool flag, bool forceRefresh);
        void SetRequestEmail(bool flag);
        void SetRequestIdToken(bool flag);
        void SetWebClientId(string webClientId);
        void SetAccountName(string accountName);
        void AddOauthScopes(string[] scopes);
        void SetHidePopups(bool flag);
        bool NeedsToRun();
        void FetchTokens(Action callback);
    }
}
