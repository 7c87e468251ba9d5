/*
 * Declares an empty MonoBehaviour component with no fields or behavior of its own.
 */
using UnityEngine;


public class EtceteraManager : MonoBehaviour
{
}
