/*
 * When a pointer goes down on it, asks the player to turn off each skill name in SkillsToDisable
 * and then turn on each name in SkillsToEnable. Because enabling comes second, a name listed in
 * both arrays ends up enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillChanger : MonoBehaviour, IPointerDownHandler
{
    public string[] SkillsToEnable;
    public string[] SkillsToDisable;
    public void Click()
    {
        for (int i = 0; i < SkillsToDisable.Length; i++)
        {
            DrareTor.GameManager.instance.Player.DisableMove(SkillsToDisable[i]);
        }
        for (int i = 0; i < SkillsToEnable.Length; i++)
        {
            DrareTor.GameManager.instance.Player.EnableMove(SkillsToEnable[i]);
        }
    }

    public virtual void OnPointerDown(PointerEventData data)
    {
        Click();
    }
}
