/*
 * Shows a message panel with either one OK button or a Yes/No pair, depending on whether
 * Initialize gets any callback. Initialize keeps one panel per non-empty UniqueName in
 * registredPanels, closing and replacing one already registered under that name. Yes and No run
 * their stored callback, if any, and then Close the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DisplayDialog : CallablePanel
{
    public Text messageText;
    public GameObject YesButton;
    public GameObject NoButton;
    public GameObject OKButton;

    private GenericMethod NoCallBack;
    private GenericMethod YesCallBack;

    public delegate void GenericMethod();

    public void Initialize(string message, GenericMethod NoCallBack, GenericMethod YesCallBack)
    {
        if (UniqueName != string.Empty)
        {
            if (!registredPanels.ContainsKey(UniqueName))
            {
                registredPanels.Add(UniqueName, this);
            }
            else if (UniqueName != string.Empty)
            {
                registredPanels[UniqueName].Close();
                registredPanels.Remove(UniqueName);
                registredPanels.Add(UniqueName, this);

                print("Cancelando display dialog. "+ UniqueName);
            }
        }

        messageText.text = message;
        this.NoCallBack = NoCallBack;
        this.YesCallBack = YesCallBack;

        // When only one callback is given, both Yes and No are shown; the button without a
        // callback just closes the panel.
        if(NoCallBack == null && YesCallBack == null)
        {
            YesButton.SetActive(false);
            NoButton.SetActive(false);

            OKButton.SetActive(true);
        }
        else
        {
            YesButton.SetActive(true);
            NoButton.SetActive(true);

            OKButton.SetActive(false);
        }
    }

    public void Yes()
    {
        if (YesCallBack != null)
        {
            YesCallBack();
        }

        Close();
    }


    public void No()
    {
        if (NoCallBack != null)
        {
            NoCallBack();
        }

        Close();
    }

}
