/*
 * Declares a client that loads or updates byte data per slot and reports through a listener.
 */
namespace GooglePlayGames.Native {
internal interface AppStateClient {
  void LoadState(int slot, BasicApi.OnStateLoadedListener listener);

  void UpdateState(int slot, byte[] data, BasicApi.OnStateLoadedListener listener);
}
}
