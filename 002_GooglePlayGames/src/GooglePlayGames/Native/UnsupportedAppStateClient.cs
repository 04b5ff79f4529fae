/*
 * Implements AppStateClient where app state is unavailable: each load or update throws
 * NotImplementedException carrying the non-null message given at construction.
 */
namespace GooglePlayGames.Native
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;

    internal class UnsupportedAppStateClient : AppStateClient
    {
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message) {
            mMessage = Misc.CheckNotNull(message);
        }

        public void LoadState(int slot,
                              GooglePlayGames.BasicApi.OnStateLoadedListener listener)
        {
            // The listener is never called, so callers see only the exception.
            throw new NotImplementedException(mMessage);
        }

        public void UpdateState(int slot, byte[] data,
                                GooglePlayGames.BasicApi.OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }
    }
}
