/*
 * Links three sliders to exposed audio mixer parameters on a logarithmic scale. Update reads the
 * mixer every frame and writes the inverse back into each slider, so the sliders follow the
 * mixer's values, while the Set methods write slider changes into the mixer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;
using System;

// This script sets all the logic to increment when someone chooses to add or subtract audio amounts

public class SettingsParent : MonoBehaviour
{
    /// <summary>
    /// Decibel scale per channel: master stores log10(slider)*50, so a slider of 0.1 gives -50 and
    /// a slider of 1 gives 0.
    /// </summary>
    private int _masterMultiplier = 50, _musicMultiplier = 40, _fxMultiplier = 30;
    [SerializeField] GameObject _settingsPanel, _previousPanel;
    [SerializeField] GameObject _previousMenuFirst;
    [SerializeField] AudioMixer _audioMixer;
    [SerializeField] Slider _masterSlider;
    [SerializeField] Slider _musicSlider;
    [SerializeField] Slider _fxSlider;

    private void Start()
    {
        UpdateSliders();
    }

    private void Update()
    {
        // With no previous panel to return to, settings close and the game unpauses instead.
        if (_previousPanel == null) ResumeGame();
        UpdateSliders();
    }

    public void CloseSettingsPanel()
    {
        _settingsPanel.SetActive(false);
        EventSystem.current.SetSelectedGameObject(_previousMenuFirst);
    }

    private void ResumeGame()
    {
        Time.timeScale = 1f;
        _settingsPanel.SetActive(false);
        Cursor.visible = false;

        EventSystem.current.SetSelectedGameObject(null);
    }

    public void SetMasterVolume()
    {
        float vol = _masterSlider.value;
        _audioMixer.SetFloat("masterVol", Mathf.Log10(vol) * _masterMultiplier);
    }

    public void SetMusicVolume()
    {
        float vol = _musicSlider.value;
        _audioMixer.SetFloat("musicVol", Mathf.Log10(vol) * _musicMultiplier);
    }

    public void SetFXVolume()
    {
        float vol = _fxSlider.value;
        _audioMixer.SetFloat("fxVol", Mathf.Log10(vol) * _fxMultiplier);
    }

    private void SetSliderValue(string name, Slider slider, int multiplier) 
    {
        // Leaves the slider unchanged when the parameter can't be read; otherwise it inverts the
        // Set formula, e.g. -50/50 gives 10^-1 = 0.1.
        if (_audioMixer.GetFloat(name, out float vol))
        {
            slider.value = MathF.Pow(10f, vol / multiplier);
        }
    }

    private void UpdateSliders()
    {
        SetSliderValue("masterVol", _masterSlider, _masterMultiplier);
        SetSliderValue("musicVol", _musicSlider, _musicMultiplier);
        SetSliderValue("fxVol", _fxSlider, _fxMultiplier);
    }
}
