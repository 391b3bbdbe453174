/*
 * Item that, on trigger contact from its layer with a CharacterController2D, adds Value to that
 * character's mana.
 */
using UnityEngine;

public class ManaPotion : Item
{
    public LayerMask layer;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (layer.Contains(collision.gameObject.layer))
        {
            DrareTor.CharacterController2D character = collision.gameObject.GetComponent<DrareTor.CharacterController2D>();

            if (character != null)
            {
                // For example, mana 80 plus Value 30 with max 100 clamps to 100.
                character.mana._Mana = Mathf.Clamp(character.mana._Mana + Value, 0f, character.mana.maxMana);
                GameObject.Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so transform.position is still
                // readable here.
                AudioSingleton.instance.PlaySFX(Sfx, transform.position, SfxVolume);
            }
        }
    }
}
