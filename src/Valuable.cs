/*
 * Holds a numeric Value, set when spawned by LotInstantiator and read by ManaPotion.
 */
using UnityEngine;

public class Valuable : MonoBehaviour
{
    public float Value;
}
