/*
 * One audio controller with a looping background source at volume 0.3 and a pool of 4 effect
 * sources used in turn, so up to 4 effects overlap. Clips are looked up by name, and when several
 * effects share a name one is picked at random. Update keeps the global listener volume at 0.5.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundHandler : MonoBehaviour
{

    public static SoundHandler instance;

    public Sound[] musics;
    private int curMusic = -1;

    public Sound[] soundEffects; 

    private AudioSource backgroundSource;

    private AudioSource[] effectSources = new AudioSource[4];

    private int curEffectSource = 0;

    [System.Serializable]
    public class Sound
    {
        public string name;
        public AudioClip audio;
    }

	void Awake()
	{
	    // A second copy removes itself so music is not started twice.
	    if (instance != null)
	    {
	        Destroy(gameObject);
	        	    
            return;
	    }
	    instance = this;
	    backgroundSource = gameObject.AddComponent<AudioSource>();
	    backgroundSource.loop = true;
	    backgroundSource.bypassEffects = true;
	    backgroundSource.volume = 0.3f;

	    for(int i = 0; i < effectSources.Length; i++ )
	    {
	        effectSources[i] = gameObject.AddComponent<AudioSource>();
	        effectSources[i].bypassEffects = true;
	    }

	    PlayMusic("Menu");
    }

    public void Update()
    {
        AudioListener.volume = 0.5f;
    }

	public void PlayMusic(string musicName)
	{
	    for (int i = 0; i < musics.Length; i++)
	    {
	        // A track that is already current is not restarted, so switching to the same music
	        // keeps it playing.
	        if (musics[i].name == musicName && i != curMusic)
	        {
	            curMusic = i;
	            backgroundSource.clip = musics[i].audio;
	            backgroundSource.Play();
	        }
	    }
	}

    public void PlayEffect(string effectName)
    {
        List<AudioClip> clips = new List<AudioClip>();

        for (int i = 0; i < soundEffects.Length; i++)
        {
            if (soundEffects[i].name == effectName)
            {
                clips.Add(soundEffects[i].audio);
            }
        }
        if (clips.Count > 0)
        {
            effectSources[curEffectSource].clip = clips[Random.Range(0, clips.Count)];
            effectSources[curEffectSource].Play();
            // Round-robin: a fifth effect reuses the first source and cuts off whatever it was
            // playing.
            curEffectSource = (curEffectSource + 1) % effectSources.Length;
        }
        else
        {
            // An unknown name only logs a message; nothing plays.
            print("No Sound of name " + effectName + " was found");
        }
    }
}
