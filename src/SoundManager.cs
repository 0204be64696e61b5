/*
 * Looks up the AudioSources under soundHolder by name to play or stop them.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public GameObject soundHolder;

    public AudioSource[] audios {get; private set;}
    public bool[] audioPlaying {get; private set;}

    void Awake()
    {
        // Sources on soundHolder itself are collected as well as those on its children.
        audios = soundHolder.GetComponentsInChildren<AudioSource>();
        audioPlaying = new bool[audios.Length];
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Play(string name)
    {
        foreach (var item in audios)
        {
            // Names match case-insensitively, only the first match acts, and an unknown name does
            // nothing.
            if(name.ToLower() == item.name.ToLower())
            {
                item.Play();
                return;
            }
        }
    }

    public void Stop(string name)
    {
        foreach (var item in audios)
        {
            if(name.ToLower() == item.name.ToLower())
            {
                item.Stop();
                return;
            }
        }
    }
}
