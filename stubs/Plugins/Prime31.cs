// Stands in for Prime31's plugin base class AbstractManager, the MonoBehaviour that EtceteraManager
// derives from. EtceteraManager uses nothing of it, so it is plain.
using UnityEngine;

namespace Prime31
{
    public abstract class AbstractManager : MonoBehaviour
    {
    }
}
