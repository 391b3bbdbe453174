/*
 * Shows a sequence of speech-balloon phrases when a player character enters this object's trigger
 * and actuates it. Entry records the CharacterController2D as Player and makes this box its
 * Activator. Actuate, or AutoDialog on entry, starts dialogCo, which calls each phrase's Start
 * once and then its Update every fixed step until it returns false. The dialogue is cancelled when
 * the player walks too far away. StopDialog unlocks the player, zooms the shared Baloon out and
 * clears running shortly after.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using DrareTor;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DialogueBox : UnityEngine.MonoBehaviour, Actuable
{
    [ReadOnly]
    public System.String UniqueID;
    [ReadOnly]
    public System.String CurrentLanguage;
    public GeneralConfig General;
    public Dialogue dialogue;

    AllDialoguesClass.DialogueBoxInfo DialoguesSource;

    /// <summary>
    /// True from the start of dialogCo until 0.3 s after StopDialog; Actuate ignores calls while it
    /// is set.
    /// </summary>
    [ReadOnlyInPlayMode]
    public bool running;
    [ReadOnlyInPlayMode]
    public DrareTor.CharacterBase Player;
    public bool alreadyDialogued;
    /// <summary>
    /// Index of the phrase on screen: -1 before the first run and 0 when a run starts. After a run
    /// it stays at phrases.Length, or at the phrase that was showing when the dialogue was
    /// cancelled.
    /// </summary>
    [ReadOnlyInPlayMode]
    public int currentIndex = -1;

    [System.Serializable]
    public class GeneralConfig
    {
        [GetComponentHere]
        public Text TextUI;
        public Image AvatarUI;
        public Transform Baloon;
        public LayerMask playerLayer = 256;
        public Vector3 MyBaloonOffset;
        public Vector3 PlayerBaloonOffset;
        public Vector3 SpecifiedBaloonOffset;
        public float ZoomInOutDuration = 0.3f;
        public bool lockPlayer;
        public bool AutoDialog;
        public float distanceToCancelDialog = 5;

        /// <summary>
        /// The balloon's X scale, captured in Start and used as the target size when the balloon
        /// zooms in.
        /// </summary>
        [HideInInspector]
        public float BaloonScale;
    }

    /// <summary>
    /// While selected in the editor, picks the language name and reloads this box's dialogue from
    /// the shared store by UniqueID. It writes the returned Dialogue and UniqueId back into the
    /// serialized fields, then passes this box to the entry's Update.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (AllDialoguesClass.currentLangIndex == -1)
        {
            CurrentLanguage = "Portuguese"; 
        }
        else
        {
            CurrentLanguage = AllDialoguesClass.instance.OtherLanguages[AllDialoguesClass.currentLangIndex];
        }
        DialoguesSource = AllDialoguesClass.instance.LoadDialogues(UniqueID);
        dialogue = DialoguesSource.Dialogue;
        UniqueID = DialoguesSource.UniqueId;

        DialoguesSource.Update(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Hidden at start so the first phrase's Start finds it inactive and zooms it in; its X
        // scale is read before anything mirrors it.
        General.Baloon.gameObject.SetActive(false);
        General.BaloonScale = General.Baloon.localScale.x;
    }

    // Update is called once per frame
    void Update()
    {
    }

    [System.Serializable]
    public class Dialogue
    {

        [System.Serializable]
        public class Phrase
        {
            public enum baloonPosition { me, player, specify }

            [TextArea]
            public System.String PhraseInMainLanguage;
            [TextArea]
            public System.String[] PhraseInOthersLanguages;


            public baloonPosition Actor;
            [HideDifferent("Actor", baloonPosition.specify)]
            public Transform SpecifiedActor;
            public config Others;

            private float StartTime;

            /// <summary>
            /// Sets the main-language text and the avatar, places the balloon over the chosen
            /// actor, fires the configured calls and animations, and mirrors the balloon. StartTime
            /// is the reference for Update's skip and duration checks.
            /// </summary>
            public void Start(DialogueBox db)
            {
                var G = db.General;
                G.TextUI.text = this.PhraseInMainLanguage;
                StartTime = Time.time;
                if (G.AvatarUI)
                {
                    G.AvatarUI.sprite = Others.Avatar;
                }

                // Example for Actor = me, with this box at x=4: a player at x=2 keeps 1, a player
                // at x=6 gives -1. The player case uses the opposite test, and equal x gives -1
                // for me and specify but 1 for player.
                float flipSign = 1; 

                switch (Actor)
                {
                    case baloonPosition.me:
                        G.Baloon.position = db.transform.position + G.MyBaloonOffset;
                        if (db.transform.position.x > db.Player.transform.position.x)
                        {
                        }
                        else
                        {
                            flipSign = -1;
                        }
                        break;
                    case baloonPosition.player:
                        G.Baloon.position = db.Player.transform.position + G.PlayerBaloonOffset;
                        if (db.transform.position.x > db.Player.transform.position.x)
                        {
                            flipSign = -1;
                        }
                        else
                        {

                        }

                        break;
                    case baloonPosition.specify:
                        G.Baloon.position = SpecifiedActor.position + G.SpecifiedBaloonOffset;
                        if (db.transform.position.x > SpecifiedActor.position.x)
                        {

                        }
                        else
                        {
                            flipSign = -1;
                        }

                        break;
                }

                G.TextUI.transform.LossyScaleXSign(1);

                Array.ForEach(Others.calls, n => n.Call());
                Array.ForEach(Others.animations, n => n.Play(db));

                Debug.Log("flipSign" + flipSign);
                G.Baloon.LossyScaleXSign(flipSign);


                // Zoom-in runs only while the balloon is inactive in the hierarchy, as on the
                // first phrase after Start hid it; otherwise the balloon is only moved and
                // mirrored.
                if (G.Baloon.gameObject.activeInHierarchy == false)
                {
                    G.Baloon.ZoomIn(G.BaloonScale, G.ZoomInOutDuration, flipSign);
                }
            }


            /// <summary>
            /// Returns true while the phrase should stay and false to advance. It re-places the
            /// balloon every call so it follows a moving actor, but keeps the mirroring chosen in
            /// Start.
            /// </summary>
            public bool Update(DialogueBox db)
            {
                var G = db.General;
                switch (Actor)
                {
                    case baloonPosition.me:
                        G.Baloon.position = db.transform.position + G.MyBaloonOffset;
                        break;
                    case baloonPosition.player:
                        G.Baloon.position = db.Player.transform.position + G.PlayerBaloonOffset;
                        break;
                    case baloonPosition.specify:
                        G.Baloon.position = SpecifiedActor.position + G.SpecifiedBaloonOffset;
                        break;
                }

                G.TextUI.transform.LossyScaleXSign(1);
                // With the default MinToSkip of 0.2, a press 0.1 s into the phrase is ignored and
                // a press at 0.3 s ends it; Duration defaults to infinity, so by default only
                // skipping ends a phrase.
                if (Time.time > StartTime + Others.MinToSkip
                    && Input.GetButtonDown(Others.ButtonToSkip)
                )
                {
                    return false;
                }

                if (Time.time > StartTime + Others.Duration)
                {
                    return false;
                }

                return true;
            }

            [System.Serializable]
            public class config
            {
                public float Duration = Mathf.Infinity;

                [InputAxesListDropdown]
                public System.String ButtonToSkip;
                public float MinToSkip = 0.2f;

                public Sprite Avatar;
                public CallFunction[] calls;
                public DialogAnimation[] animations;
            }

            [System.Serializable]
            public class DialogAnimation
            {
                public bool enable = true;
                [AnimatorStatesDropdown]
                public string Name;
                [AnimatorGetStateLength("Name")]
                public float duration;
                public bool reset;
                public bool useRootMotion;
                public baloonPosition Actor;

                [HideDifferent("Actor", baloonPosition.specify)]
                public Animator SpecifiedActor;

                /// <summary>
                /// Jumps the chosen actor's Animator to state Name with a zero-length crossfade. A
                /// missing Animator, or a missing specified actor, makes it do nothing.
                /// </summary>
                public void Play(DialogueBox dialogueBox)
                {

                    switch (Actor)
                    {
                        case baloonPosition.me:
                            var ownAnimator = dialogueBox.GetComponent<Animator>();
                            if (ownAnimator)
                            {
                                ownAnimator.CrossFade(Name, 0);
                            }
                            break;
                        case baloonPosition.player:
                            var playerAnimator = dialogueBox.Player.GetComponent<Animator>();
                            if (playerAnimator)
                            {
                                playerAnimator.CrossFade(Name, 0);
                            }
                            break;
                        case baloonPosition.specify:
                            if (SpecifiedActor)
                            {
                                SpecifiedActor.CrossFade(Name, 0);
                            }
                            break;
                    }
                }
            }
        }

        public Phrase[] phrases;

        public bool OnlyOneTime;
    }

    /// <summary>
    /// Only colliders on playerLayer that carry a CharacterController2D count. Player stays set
    /// after exit, which the coroutine's distance check relies on.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        if (General.playerLayer.Contains(col))
        {
            var mover = col.GetComponent<CharacterController2D>();
            if (mover != null)
            {
                mover.Activator = this;
                this.Player = mover;
                if (General.AutoDialog)
                {
                    this.Actuate();
                }
            }
        }
    }

    public void OnTriggerExit2D(Collider2D col)
    {
        if (General.playerLayer.Contains(col))
        {
            var mover = col.GetComponent<CharacterController2D>();
            if (mover != null)
            {
                mover.Activator = null;
            }
        }
    }

    public void Actuate()
    {
        if (running)
        {
            return;
        }
        else
        {
            StartCoroutine(dialogCo());
        }
    }

    /// <summary>
    /// With an empty phrases array the loop is skipped and StopDialog runs at once.
    /// </summary>
    IEnumerator dialogCo()
    {
        if (dialogue.OnlyOneTime)
        {
            if (alreadyDialogued)
            {
                yield break;
            }
        }
        alreadyDialogued = true;
        running = true;
        currentIndex = 0;
        if (General.lockPlayer)
        {
            Player.EnableCutsceneMode(CutsceneMode.Dialog);
            Player.GetComponent<Rigidbody2D>().Safe(n => n.VelocityX(0));
        }


        while (currentIndex < dialogue.phrases.Length)
        {
            dialogue.phrases[currentIndex].Start(this);
            while (dialogue.phrases[currentIndex].Update(this))
            {
                // Checked once per fixed step while a phrase is up; leaving the range ends the
                // whole dialogue, not just this phrase.
                if (Vector3.Distance(transform.position, Player.transform.position) > General.distanceToCancelDialog)
                {
                    StopDialog();
                    yield break;
                }
                yield return new WaitForFixedUpdate();
            }
            // The two end-of-frame waits put a full frame between one phrase ending and the next
            // one's Start.
            yield return new WaitForEndOfFrame();
            currentIndex++;
            yield return new WaitForEndOfFrame();
        }
        StopDialog();
    }

    /// <summary>
    /// Used on both completion and cancel. The 0.3 s real-time delay equals the default
    /// ZoomInOutDuration, so Actuate stays blocked while the balloon zooms out.
    /// </summary>
    void StopDialog()
    {
        if (General.lockPlayer)
        {
            Player.EnableCutsceneMode(CutsceneMode.Disable);
        }
        General.Baloon.ZoomOut(General.ZoomInOutDuration);
        this.DelayedCallRealTime(() => running = false, 0.3f);
    }
}
