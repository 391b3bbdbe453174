/*
 * Serializable holder for a named box, its target layers, a negate flag and a colour.
 */
using UnityEngine;

[System.Serializable]
public class TriggerBox
{
    public string name;
    public Bounds Bounds;
    public LayerMask TargetLayer;
    public bool Negate;
    public Color TriggerColor;
    public bool hideHandlers;
}
