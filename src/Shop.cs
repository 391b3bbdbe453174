/*
 * A panel that registers itself under UniqueName in the shared registredPanels dictionary. It
 * creates that dictionary and OpenedPanels the first time it runs. The registers are cleared
 * unless LastStart equals the current Time.time. If a panel is already registered under the same
 * name, this new object is destroyed and the earlier entry is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shop : CallablePanel
{
    public override void Awake()
    {
        if (UniqueName == string.Empty)
            return;
        if (registredPanels == null)
        {
            registredPanels = new Dictionary<string, CallablePanel>();
            OpenedPanels = new List<CallablePanel>();
        }
        if (LastStart != Time.time)
            ClearRegisters();
        if (UniqueName != null)
        {
            if (!registredPanels.ContainsKey(UniqueName))
            {
                registredPanels.Add(UniqueName, this);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            print("Há 2 paineis usando o mesmo nome. " + gameObject.name);
        }
    }
}
