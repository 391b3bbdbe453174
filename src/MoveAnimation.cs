/*
 * Serializable animator-state entry played through a CharacterBase, with root motion switched on
 * or off per move.
 */
using System;
using DrareTor;


[Serializable]
public class MoveAnimation
{
    [AnimatorStatesDropdown()]
    public string Name;
    [AnimatorGetStateLength("Name")]
    public float duration;
    public bool reset;
    public bool useRootMotion;
    [GetComponentHere(true, true)]
    public CharacterBase AnimatorMediator;
    public bool enable = true;

    public void Play()
    {
        // Zero transition time, so the state switches immediately.
        AnimatorMediator.CrossFade(Name, 0f);

        if (useRootMotion)
            AnimatorMediator.EnableRootMotion();
        else
            AnimatorMediator.DisableRootMotion();

    }
}
