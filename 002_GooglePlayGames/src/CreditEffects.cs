/*
 * Destroys its own GameObject when DestroyMe is invoked; Start and Update do nothing.
 */
using UnityEngine;

public class CreditEffects : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    private void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
