using UnityEngine;

/// <summary>
/// Plays the game's short sounds on its own AudioSource; a sound's clip is "Sounds/" plus its name.
/// </summary>
public class TheSoundManager : MonoBehaviour
{
    public static TheSoundManager Instance;

    public enum SOUND
    {
        ui_click_next, ui_click_back, ui_show_popup, ui_use_weapon, ui_use_armor, ui_use_hat,
        ui_use_shield, ui_highscore, ui_step_coin, ui_victory, sfx_coin
    }

    private AudioSource m_AudioSource;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        m_AudioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(SOUND _sound)
    {
        m_AudioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + _sound.ToString()));
    }
}
