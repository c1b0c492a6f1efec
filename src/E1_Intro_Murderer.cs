/*
 * Drives the murderer in the intro. When it reaches EL it starts EL's dialog animation and queues
 * the eleven-line conversation. The dialogStarted flag links that conversation to the game
 * controller's all-subtitles-ended event, which then triggers the "EnterBody" animation. Room 1 is
 * loaded either when the main camera fades out or when EnteredElsBody is called. ElSaysWait shows
 * a single "Wait..." line on its own. Event handlers are attached in Start and detached in
 * OnDestroy.
 */
using System;
using UnityEngine;


public class E1_Intro_Murderer : MonoBehaviour
{
    /// <summary>
    /// Marks that the long conversation is showing. Other subtitles, such as the "Wait..." line, do
    /// not set it, so their end does not trigger "EnterBody".
    /// </summary>
    public bool dialogStarted = false;
    // Use this for initialization
    void Start()
    {
        Camera.main.GetComponent<CameraFade>().OnFadedOut += E1_Intro_Murderer_OnFadedOut;
        GlobalProperties.GameController.OnAllSubtitlesEnded += GameController_OnAllSubtitlesEnded;
    }

    private void E1_Intro_Murderer_OnFadedOut()
    {
        GlobalProperties.GameController.LoadRoom(1, 1);
    }

    void OnDestroy()
    {
        try
        {
            Camera.main.GetComponent<CameraFade>().OnFadedOut -= E1_Intro_Murderer_OnFadedOut;
            GlobalProperties.GameController.OnAllSubtitlesEnded -= GameController_OnAllSubtitlesEnded;
        }
        catch { }

    }

    /// <summary>
    /// Fires for the end of any subtitle sequence. It acts only after OnReachEL, and clears the
    /// flag so the trigger is sent once.
    /// </summary>
    private void GameController_OnAllSubtitlesEnded()
    {
        if (dialogStarted)
        {
            // The "EnterBody" animation is what leads to EnteredElsBody and the room load.
            GetComponent<Animator>().SetTrigger("EnterBody");
            dialogStarted = false;
        }
    }

    public void OnReachEL()
    {
        // EL is taken from the director, so this only works in a scene that has one.
        var EL = GameObject.FindObjectOfType<E1_Intro_Director>().EL;
        EL.GetComponent<Animator>().SetTrigger("StartDialog");
        // Each line pairs Persian text passed through ArabicFixerTool with English text.
        // characterSerial selects the speaker: "MG" for the murderer and "ELG" for EL.
        GameController.Dialog dialog1 = new GameController.Dialog()
        {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("چرا اينطوري به جسدت خيره شدي؟"),
            EnText = "Why are you staring at the body like that?",
            Time = 4,
            characterSerial = "MG"
        };

        GameController.Dialog dialog2 = new GameController.Dialog()
        {
            Index = 1,
            FaText = ArabicFixerTool.FixLine("شايد راهي باشه که بتوني بهش برگردي!"),
            EnText = "Maybe there would be a way to return!",
            Time = 4,
            characterSerial = "MG"
        };
        GameController.Dialog dialog3 = new GameController.Dialog()
        {
            Index = 2,
            FaText = ArabicFixerTool.FixLine("منظورت چيه؟ تو کي هستي؟"),
            EnText = "What do you mean? Who are you?",
            Time = 3,
            characterSerial = "ELG"
        };
        GameController.Dialog dialog4 = new GameController.Dialog()
        {
            Index = 3,
            FaText = ArabicFixerTool.FixLine("مهم نيست من کيم! کاري که قراره انجام بدم مهمه!"),
            EnText = "Doesn't matter who I am! What I'm going to do matters!",
            Time = 5,
            characterSerial = "MG"
        };

        GameController.Dialog dialog4_1 = new GameController.Dialog()
        {
            Index = 3,
            FaText = ArabicFixerTool.FixLine("در واقع کاري که باهم قراره انجام بديم مهمه!"),
            EnText = "Actually, what WE are going to do matters.",
            Time = 5,
            characterSerial = "MG"
        };

        GameController.Dialog dialog5 = new GameController.Dialog()
        {
            Index = 4,
            FaText = ArabicFixerTool.FixLine("تو ميذاري من وارد بدنت بشم و جسدم رو پيدا کنم..."),
            EnText = "You'll let me take your body to find my own...",
            Time = 5,
            characterSerial = "MG"
        };

        GameController.Dialog dialog6 = new GameController.Dialog()
        {
            Index = 5,
            FaText = ArabicFixerTool.FixLine("بعد به تو ياد مي دم چطوري وارد بدن خودت بشي."),
            EnText = "...then, I'll teach you how to do the same.",
            Time = 5,
            characterSerial = "MG"
        };

        GameController.Dialog dialog7 = new GameController.Dialog()
        {
            Index = 5,
            FaText = ArabicFixerTool.FixLine("موافقي؟"),
            EnText = "Deal?",
            Time = 3,
            characterSerial = "MG"
        };

        GameController.Dialog dialog8 = new GameController.Dialog()
        {
            Index = 6,
            FaText = ArabicFixerTool.FixLine("چرا بايد بهت اعتماد کنم؟"),
            EnText = "Why should I trust you?",
            Time = 4,
            characterSerial = "ELG"
        };

        GameController.Dialog dialog9 = new GameController.Dialog()
        {
            Index = 7,
            FaText = ArabicFixerTool.FixLine("واسه پرسيدن اين سؤال يک کم ديره..."),
            EnText = "It's too late to ask...",
            Time = 5,
            characterSerial = "MG"
        };

        GameController.Dialog dialog10 = new GameController.Dialog()
        {
            Index = 8,
            FaText = ArabicFixerTool.FixLine("در ضمن، براي يک مرده اعتماد معنايي نداره!"),
            EnText = "Besides, trust doesn't mean anything for the dead.",
            Time = 5,
            characterSerial = "MG"
        };

        // The eleven lines are passed in speaking order. Their Time values add up to 48.
        GlobalProperties.GameController.ShowSubTitle(true, dialog1, dialog2, dialog3, dialog4, dialog4_1, dialog5, dialog6, dialog7, dialog8, dialog9, dialog10);

        // Set after queuing so that only the end of this sequence triggers "EnterBody".
        dialogStarted = true;
    }

    public void EnteredElsBody()
    {
        GlobalProperties.GameController.LoadRoom(1, 1);
    }

    public void ElSaysWait()
    {
        var EL = GameObject.FindObjectOfType<E1_Intro_Director>().EL;
        EL.GetComponent<Animator>().SetTrigger("SaysWait");
        GameController.Dialog dialog1 = new GameController.Dialog()
        {
            Index = 0,
            FaText = ArabicFixerTool.FixLine("وايسا..."),
            EnText = "Wait...",
            Time = 5,
            characterSerial = "ELG"
        };

        // Unlike the long conversation, this passes false as the first argument.
        GlobalProperties.GameController.ShowSubTitle(false, dialog1);
    }

    public void Summon()
    {
        GlobalProperties.AudioManager.Play("FX_Summon");
    }
}
