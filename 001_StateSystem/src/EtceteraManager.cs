/*
 * Declares an empty manager type, so all its members come from the Prime31 AbstractManager base.
 */
using UnityEngine;
using Prime31;


public class EtceteraManager : AbstractManager
{}
