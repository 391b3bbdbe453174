/*
 * Offers to revive the player at the last checkpoint in exchange for gems. Call writes the current
 * price into the question text and then opens the panel. ReviveFromCheckPoint checks the gem
 * balance. If the player cannot pay, it offers the GemShop panel. If they can, it takes the gems,
 * revives the player, closes the panel and restarts the music.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.UI;

public class RevivePanel : CallablePanel
{
    public static RevivePanel instance;
    public float CostToRevive = 10;
    public bool RequireADSToReplay = true;
    public GemShop GemShopPanel;
    public string SceneToExit;
    public Text QuestonUIText;
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Call()
    {
        QuestonUIText.text = "Do you want to spend " + CalcCost() + " gems to retry from checkpoint?";
        GemCounter.Instance.SalvarValueNoRegistro();
        base.Call();
    }
    public void ReviveFromCheckPoint()
    {
        var cost = CalcCost();
        // With too few gems the player is shown a dialog whose confirm action opens the "GemShop"
        // panel, and nothing is spent.
        if (GemCounter.Instance._Value < cost)
        {
            MenuUtility.DisplayDialog("You don't have enough gems! Get more gems? ", () => CallPanel("GemShop"), null, GetComponentInParent<Canvas>(), string.Empty);
            return;
        }
        else
        {
            GemCounter.Instance.Subtract(cost);
            GemCounter.Instance.SalvarValueNoRegistro();
            RessurectTouch.Instance.Resurect();
            DestroyOnClose = false;
            Close();
            AudioSingleton.instance.musicChannel.Play();
        }
    }
    int CalcCost()
    {
        // The price doubles with each revive already used in this level. With cost 10, it is 10
        // for the first revive and then 20 and 40. The float result is truncated to an int.
        return (int)((GameManager.instance.Player.ressurrection.ressurectionTimesInThisLevel == 0) ? GameManager.instance.Player.ressurrection.cost : Mathf.Pow(2, GameManager.instance.Player.ressurrection.ressurectionTimesInThisLevel) * GameManager.instance.Player.ressurrection.cost);
    }
}
