using System;


namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Only the first member is pinned. UseOriginal is 1 and UseUnmerged 2 by position, so
    /// inserting a member renumbers them.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime = 0,
        UseOriginal,
        UseUnmerged
    }

    /// <summary>
    /// Positive values are outcomes of the UI, and negative ones are failures.
    /// </summary>
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        /// <summary>
        /// Internal and timeout codes are -1 and -2 here but swapped in SavedGameRequestStatus, so
        /// never cast one enum to the other.
        /// </summary>
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    /// <summary>
    /// Success is the only positive value and every failure is negative, so a check for greater
    /// than zero separates them.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    /// <summary>
    /// Where saved game data can be fetched from.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Indicates that the implementation can read from on disk cache or network.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Indicates that the implementation must try the network first before going to a disk cache.
        /// </summary>
        ReadNetworkOnly
    }

    /// <summary>
    /// Defines a delegate to be used to resolve conflicts between two saved games.
    /// It is the responsibilty of the implmenetation of this delegate to:
    ///         1) Present an appropriate UI for the user. (when applicable)
    ///         2) Call the resolver.ChooseMetadata function to resolve the conflict.
    /// The function is handed the conflicting metadata and data files in question.
    /// If there are more than 2 conflicts, the function will be called
    /// repeatedly for each conflict until the saved game system is satisfied that the file is ok to save.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver,
                                          ISavedGameMetadata original, byte[] originalData,
                                          ISavedGameMetadata unmerged, byte[] unmergedData);

    /// <summary>
    /// Defines an api to resolve conflicts for opening a saved game. Typically passed into the
    /// <see cref="ConflictCallback"/> delegate.
    /// </summary>
    public interface IConflictResolver
    {

        /// <summary>
        /// Resolves the conflict by choosing the chosen metadata file.
        /// </summary>
        /// <param name="chosenMetadata">The chosen metadata file. Should be one of the metadata passed
        /// into the <see cref="ConflictCallback"/> delegate.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    /// <summary>
    /// Representation of saved game metadata. This object can be queried without blocking.
    /// </summary>
    public interface ISavedGameMetadata
    {

        /// <summary>
        /// Indicates whether the game has already been opened for writing.
        /// </summary>
        /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
        bool IsOpen { get; }

        /// <summary>
        /// Gets the filename for this saved game.
        /// </summary>
        string Filename { get; }

        /// <summary>
        /// Gets description for this saved game.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the cover image URL for this saved game.
        /// </summary>
        string CoverImageURL { get; }

        /// <summary>
        /// Gets the total time the game has been played for this saved game.
        /// </summary>
        System.TimeSpan TotalTimePlayed { get; }

        /// <summary>
        /// Gets the last modified timestamp as reported by the server.
        /// </summary>
        /// <value>The last modified timestamp.</value>
        System.DateTime LastModifiedTimestamp { get; }
    }
}
