/*
 * Eases a fill image toward the character's life fraction and shows the life amount matching the
 * displayed fill.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.UI;

public class LifeCounter : MonoBehaviour
{
    [GetComponentHere()]
    public Image lifeBar;
    public Text lifebarText;
    public CharacterController2D character;
    public float LerpSpeed = 5f;

    void Start()
    {
        if (character == null)
        {
            character = GameManager.instance.Player;
        }
    }

    public void Update()
    {
        // For example, a fill of 1 with target 0.5, LerpSpeed 5 and a delta of 0.02 moves to 0.95.
        // The text is derived from the fill, so the number animates with the bar.
        lifeBar.fillAmount = Mathf.Lerp(lifeBar.fillAmount, character.damage.life / character.damage.MaxLife, LerpSpeed * Time.deltaTime);
        lifebarText.text = (Mathf.RoundToInt(character.damage.MaxLife * lifeBar.fillAmount)).ToString();
    }
}
