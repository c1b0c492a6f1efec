/*
 * Keeps sound volumes and screen brightness in step with the settings sliders. Awake and
 * ReloadSettings load the stored values from PlayerPrefs into both slider sets; every Update then
 * copies the current language's sliders into the new_float fields and applies them to the audio
 * mixers and the main camera's post-processing. MenuEventHandler_InGame reads the new_float fields
 * when it saves.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class SettingsRealTimeUpdate : MonoBehaviour {

    public GameObject settingsSubMenu;

    public Slider sfx_en;
    public Slider music_en;
    public Slider brightness_en;

    [Space]
    public Slider sfx_fa;
    public Slider music_fa;
    public Slider brightness_fa;

    [Space]
    public float new_float_sfx = 1;
    public float new_float_music = 1;
    public float new_float_brightness = .5F;

    private bool PPE_Enabled = true;


    // Use this for initialization
    void Awake() {
        ReloadSettings();
    }

    private void Start() {
        try {

        }
        catch {
        }
    }

    /// <summary>
    /// Both language slider sets get the same values, so switching language shows the stored
    /// settings; UpdateSettings then applies them at once.
    /// </summary>
    public void ReloadSettings() {
        float sfx = PlayerPrefs.GetFloat("settings_SFX");
        float music = PlayerPrefs.GetFloat("settings_Music");
        float brightness = PlayerPrefs.GetFloat("settings_Brightness");
        int vfx = PlayerPrefs.GetInt("settings_VFX");

        new_float_sfx = sfx;
        new_float_music = music;
        new_float_brightness = brightness;

        sfx_en.value = sfx;
        music_en.value = music;
        brightness_en.value = brightness;

        sfx_fa.value = sfx;
        music_fa.value = music;
        brightness_fa.value = brightness;

        UpdateSettings();
    }

    void Update() {
        UpdateSettings();
    }

    void UpdateSettings() {
        // For any language other than EN or FA the fields keep their previous values.
        if (GlobalProperties.GameController.Language == "EN") {
            new_float_sfx = sfx_en.value;
            new_float_music = music_en.value;
            new_float_brightness = brightness_en.value;
        }
        else if (GlobalProperties.GameController.Language == "FA") {
            new_float_sfx = sfx_fa.value;
            new_float_music = music_fa.value;
            new_float_brightness = brightness_fa.value;
        }

        // Each mixer parameter is the slider value minus 55: a slider at 55 gives 0, and a slider
        // at 0 gives -55.
        GlobalProperties.AudioManager.fxMixerGroup.audioMixer.SetFloat("SFX", new_float_sfx - 55);
        GlobalProperties.AudioManager.musicMixerGroup.audioMixer.SetFloat("Music", new_float_music - 55);
        GlobalProperties.AudioManager.UpdateSoundClips();

        // Failures in reaching the camera or its PostProcessingBehaviour are swallowed, and the
        // audio above has already been updated by then.
        try {
            if (PPE_Enabled) {
                Camera.main.GetComponent<PostProcessingBehaviour>().enabled = true;
                PostProcessingProfile profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;

                // Update the brightness from the slider
                Camera.main.GetComponent<PostProcessingBehaviour>().enabled = true;
                var temp = profile.colorGrading.settings;
                // Exposure is three times the slider value; the default of 0.5 gives 1.5.
                temp.basic.postExposure = new_float_brightness * 3;
                profile.colorGrading.settings = temp;
            }
            else {
                Camera.main.GetComponent<PostProcessingBehaviour>().enabled = false;
            }
        }
        catch {
        }
    }

    /// <summary>
    /// Takes effect on the next UpdateSettings, which then disables the behaviour every frame.
    /// </summary>
    public void DisablePPE() {
        PPE_Enabled = false;
    }

    public void EnablePPE() {
        PPE_Enabled = true;
    }
}
