/*
 * A CallablePanel subtype that adds no members of its own.
 */
using UnityEngine;

public class SkillPanel : CallablePanel
{
    
}
