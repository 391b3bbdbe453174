/*
 * Shows a yes/no question through one shared panel instance that Start registers. Ask writes the
 * title, question and callbacks onto that instance and calls it. If the instance is Waiting or
 * Closing, SubAsk clones the panel, makes the clone the shared instance and slides the old one
 * away. Answering No on that clone asks the earlier question again. YES and NO run the stored
 * callback, if there is one, and then Close. Ask depends on Start having set Instance first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationPanel : CallablePanel
{

    /// <summary>
    /// Backing field that Start sets and that SubAsk replaces with each new clone.
    /// </summary>
    private static ConfirmationPanel Instance;

    public static ConfirmationPanel instance
    {

        get
        {
            // Only logs a hint to place the prefab in the scene; the getter still returns null.
            if (Instance == null)
            {
                Debug.Log("Não foi encontrado objeto do painel de confirmação, pesquise pelo prefab Confirmation Panel nos seus arquivos e arraste-o para a cena");
            }
            return Instance;
        }
        set
        {
            Instance = value;
        }
    }


    public Text titleUI;
    public Text QuestionUI;
    public string WhanResetGoToScene = "LevelSelector";
    public delegate void GenericMethod();
    private GenericMethod YesCallBack;
    private GenericMethod NoCallBack;

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }


    public static void Ask(string Title, string question, GenericMethod ConfirmationCallback, GenericMethod NegationCallback)
    {
        if (Instance.Waiting || Instance.Closing)
        {
            Instance.SubAsk(Title, question, ConfirmationCallback, NegationCallback);
        }
        else
        {
            Instance.titleUI.text = Title;
            Instance.QuestionUI.text = question;
            Instance.YesCallBack = ConfirmationCallback;
            Instance.NoCallBack = NegationCallback;
            Instance.Call();
        }
    }
    /// <summary>
    /// Ask calls this only while the current panel is busy, so this is the busy panel.
    /// </summary>
    public void SubAsk(string Title, string question, GenericMethod ConfirmationCallback, GenericMethod NegationCallback)
    {
        var newObj = Instantiate(gameObject, transform.parent);

        Instance = newObj.GetComponent<ConfirmationPanel>();

        // Clearing these copied flags lets the Ask below take its direct branch instead of cloning
        // again.
        Instance.Waiting = false;
        Instance.Closing = false;

        var oldtitle = Instance.titleUI.text;
        var oldQuestion = Instance.QuestionUI.text;
        // The callbacks are read from this busy panel rather than from the clone.
        var oldYesCallback = YesCallBack;
        var oldNoCallBack = NoCallBack;
        // Answering No on the new question runs its own No callback, then asks the previous
        // question again.
        Ask(Title, question, ConfirmationCallback, () => { if (NegationCallback != null) NegationCallback(); Ask(oldtitle, oldQuestion, oldYesCallback, oldNoCallBack); });

        rectTransform.SlideFromTo(Vector2.zero, PanelSlideFrom, slideSpeed);

        // The delay lets the slide-out play before the old panel is removed.
        Destroy(gameObject, slideSpeed + 0.5f);
    }
    public void YES()
    {
        if (YesCallBack != null)
            YesCallBack();
        Close();
    }
    public void NO()
    {
        if (NoCallBack != null)
            NoCallBack();

        Close();
    }
}
