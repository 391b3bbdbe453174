/*
 * Eases a fill image toward the character's mana fraction and shows the mana amount matching the
 * displayed fill.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.UI;

public class ManaCounter : MonoBehaviour
{
    [GetComponentHere()]
    public Image manaBar;
    public Text manaBarText;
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
        // The text follows the fill, so the number animates with the bar.
        manaBar.fillAmount = Mathf.Lerp(manaBar.fillAmount, character.mana._Mana / character.mana.maxMana, LerpSpeed * Time.deltaTime);
        manaBarText.text = (Mathf.RoundToInt(character.mana.maxMana * manaBar.fillAmount)).ToString();
    }
}
