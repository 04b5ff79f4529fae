/*
 * Unity component whose methods destroy either its own GameObject or its parent's GameObject.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class KillFX : MonoBehaviour
{

    void KillSelf()
    {
        Destroy(gameObject);
    }

    void KillParent()
    {

        // A root object has no parent, so nothing is destroyed.
        if (gameObject.transform.parent)
        {           

            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
