using UnityEngine;

/// <summary>
/// An object spawned by another one that is told where it came from.
/// </summary>
public interface OriginReferenceInstantiator
{
    void SetOriginReference(Transform origin);
}
