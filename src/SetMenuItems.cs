/*
 * Holds references to the menu's English and Persian labels and fills the Persian ones on Start.
 * Fixed Persian strings are passed through ArabicFixerTool.FixLine before they are assigned, while
 * the new-game question's texts and buttons are rewritten in place from the text they already
 * carry. English labels keep whatever the scene gives them.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetMenuItems : MonoBehaviour {
    [Header("English")]
    public Text NewGame_EN;

    public Text Resume_EN;
    public Text Settings_EN;
    public Text Credits_EN;
    public Text Quit_EN;

    public GameObject NewGameQuestionContainer;


    [Space]
    public GameObject NewGameQuestion_EN;

    [Space]
    [Header("Persian")]
    public Text NewGame;

    public Text Resume;
    public Text Settings;
    public Text Credits;
    public Text Quit;

    public Text FX;
    public Text Music;
    public Text Brithness;

    public Text Save;
    public Text Return;

    [Space]
    public GameObject NewGameQuestion_FA;


    // Use this for initialization
    void Start() {
        // MainMenu Settings
        NewGame.text = ArabicFixerTool.FixLine("بازي جديد");
        Resume.text = ArabicFixerTool.FixLine("ادامه بازي");
        Settings.text = ArabicFixerTool.FixLine("تنظيمات");
        Credits.text = ArabicFixerTool.FixLine("درباره ما");

        // SettingsSubMenu Settings
        FX.text = ArabicFixerTool.FixLine("افکت صوتي");
        Music.text = ArabicFixerTool.FixLine("موسيقي");
        Brithness.text = ArabicFixerTool.FixLine("نور تصوير");

        Save.text = ArabicFixerTool.FixLine("ذخيره");
        Return.text = ArabicFixerTool.FixLine("بازگشت");

        Quit.text = ArabicFixerTool.FixLine("خروج");

        // NewGameQuestion Settings
        try {
            // Transform.Find returns null for a missing child, so the dereference below throws and
            // the empty catch skips every conversion after that point; the labels above are
            // already set by then.
            var tVerify = NewGameQuestion_FA.transform.Find("Text (1)");
            var tFirsQuestion = NewGameQuestion_FA.transform.Find("Text (2)");
            var tSecondQuestion = NewGameQuestion_FA.transform.Find("Text (3)");

            // Each text is read back and replaced, so the call processes whatever the label holds
            // at that moment; running Start twice would process it twice.
            tVerify.GetComponent<Text>().text = ArabicFixerTool.FixLine(tVerify.GetComponent<Text>().text);
            tFirsQuestion.GetComponent<Text>().text = ArabicFixerTool.FixLine(tFirsQuestion.GetComponent<Text>().text);
            tSecondQuestion.GetComponent<Text>().text = ArabicFixerTool.FixLine(tSecondQuestion.GetComponent<Text>().text);

            var tBtnYes = NewGameQuestion_FA.transform.Find("btnYes_FA").gameObject.GetComponentInChildren<Text>();
            tBtnYes.text = ArabicFixerTool.FixLine(tBtnYes.text);

            var tBtnNo = NewGameQuestion_FA.transform.Find("btnNo_FA").gameObject.GetComponentInChildren<Text>();
            tBtnNo.text = ArabicFixerTool.FixLine(tBtnNo.text);
        }
        catch {
        }
    }

    // Update is called once per frame
    void Update() {
    }
}
