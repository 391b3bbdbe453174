using UnityEngine;

/// <summary>
/// A message to send, as set in the inspector: the method named MethodName on Target.
/// </summary>
[System.Serializable]
public class CallFunction
{
    public GameObject Target;
    public string MethodName;

    public void Call(bool requireReceiver = true)
    {
        Target.SendMessage(MethodName, requireReceiver ? SendMessageOptions.RequireReceiver : SendMessageOptions.DontRequireReceiver);
    }

    public static void CallAll(CallFunction[] calls, bool requireReceiver = true)
    {
        for (int i = 0; i < calls.Length; i++)
            calls[i].Call(requireReceiver);
    }
}
