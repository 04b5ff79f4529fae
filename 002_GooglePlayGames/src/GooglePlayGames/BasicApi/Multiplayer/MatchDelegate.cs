using System;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate to be called when a match the local player can play in
    /// is either created or found. If match is null, no match could be created
    /// or joined. If shouldAutoLaunch is true, the receiver of the delegate
    /// should start the game immediately. Otherwise, the receiver of the
    /// delegate should update its UI to declare that the local player is
    /// ready to start playing, but wait before taking actions that cannot
    /// be undone.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
