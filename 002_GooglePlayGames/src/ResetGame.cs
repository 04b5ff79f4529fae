using UnityEngine;

public class ResetGame : MonoBehaviour
{
    // Use this for initialization
    private void Awake()
    {
        // Reloading the master scene restarts the game from scratch.
        Application.LoadLevel("MasterScene");
    }
}
