/*
 * When collected, adds the coin's Value to the shared gold total.
 */
using UnityEngine;

public class Coin : Item
{
    public override void OnCollect(Collider2D collision)
    {
        GoldCounter.Value += Value;
    }
}
