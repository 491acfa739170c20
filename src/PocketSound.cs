using UnityEngine;

public class PocketSound : MonoBehaviour
{
    [SerializeField] AudioClip[] sound;
    float volume;
    int sNow;
    int sWas;
    private void Start()
    {
        if (volume == 0)
            volume = GetComponent<AudioSource>().volume;
    }
    public void PlaySound()
    {
        // Rerolls until the index differs from the previous play, so the same clip never plays
        // twice in a row; both indices start at 0, so index 0 is never picked on the first call.
        // A single clip plays every time.
        while (sNow == sWas && sound.Length > 1)
        {
            sNow = Random.Range(0, sound.Length);
        }
        sWas = sNow;
        AudioSource src = GetComponent<AudioSource>();
        src.clip = sound[sNow];
        // Pitch and volume vary slightly per play, e.g. volume 0.5 gives 0.35 to 0.5.
        src.pitch = Random.Range(0.9f, 1.05f);
        src.volume = Random.Range(volume - 0.15f, volume);
        src.Play();
    }
}
