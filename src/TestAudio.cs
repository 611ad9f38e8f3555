/*
 * Start loads the first file found in a fixed music folder as the attached audio source's clip,
 * and Update starts playback once the clip is ready.
 */
using System;
using System.IO;

[Serializable]
public partial class TestAudio : UnityEngine.MonoBehaviour
{
    public string myPath;
    public DirectoryInfo MusicFolder;
    public UnityEngine.WWW myClip;
    public TestAudio()
    {
    }
    public virtual void Start()
    {
        myPath = "/mnt/sdcard/music";
        MusicFolder = new DirectoryInfo(myPath);
        // With no files in the folder, indexing the first element throws.
        myClip = new UnityEngine.WWW("file:///" + MusicFolder.GetFiles()[0].FullName);
        this.audio.clip = myClip.GetAudioClip(false, false);
    }
    public virtual void Update()
    {
        // Restarts whenever playback has stopped, so the clip repeats indefinitely.
        if (!this.audio.isPlaying && this.audio.clip.isReadyToPlay)
        {
            this.audio.Play();
        }
    }
    public virtual void Main()
    {
    }
}
