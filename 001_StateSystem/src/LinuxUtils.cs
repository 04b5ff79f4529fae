/*
 * Empty component; it adds nothing beyond being attachable to a GameObject.
 */
using UnityEngine;

public class LinuxUtils : MonoBehaviour
{
}
