using System;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Delegate for handling invitation receipt. Semantics are the following:
    /// if <param name="shouldAutoAccept"/> is true, the receiver of the
    /// delegate should simply accept the invitation.
    /// Otherwise, the receiver of the delegate should display an invitation
    /// to the user allowing them to accept or reject the invitation.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation,
                                                    bool shouldAutoAccept);
}
