using UnityEngine;

/// <summary>
/// Loops the music on its own AudioSource across scenes; Play starts it only once.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;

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

    public void Play()
    {
        if (m_AudioSource.isPlaying) return;

        m_AudioSource.clip = Resources.Load<AudioClip>("Sounds/music");
        m_AudioSource.loop = true;
        m_AudioSource.Play();
    }
}
