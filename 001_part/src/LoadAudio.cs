/*
 * Lets the user pick an audio file and loads it into audioSource, and into secondAudioSource when
 * one is set. Progress and the outcome are shown in fileNameText. WAV and OGG files are read
 * through a WWW request, and any other picked file is decoded as MP3 with NAudio on a worker task.
 * Both paths end in CompleteLoading, which shows "Error" in red when no fully loaded clip came
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Crosstales.FB;
using UnityEngine.UI;
using NAudio.Wave;

public class LoadAudio : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioSource secondAudioSource;

    public Text fileNameText;
    ExtensionFilter[] extensionFilters;

    private void Start()
    {
        extensionFilters = new ExtensionFilter[]
        {
            new ExtensionFilter("Audio file", "wav", "ogg", "mp3")
        };
    }

    public void LoadAudioFile()
    {
        string file = FileBrowser.OpenSingleFile("Open Audio File", "", extensionFilters);
        
        // A cancelled dialog gives null or an empty string, and nothing happens.
        if (file != null && file.Length > 0)
        {
            // The extension check ignores case, so ".WAV" also takes the WWW path.
            if (file.EndsWith("wav", StringComparison.OrdinalIgnoreCase) || file.EndsWith("ogg", StringComparison.OrdinalIgnoreCase))
            {
                StartCoroutine(LoadingAudioWWW(file));
            }
            else
            {
                StartCoroutine(LoadingAudioCompressed(file));
            }

            fileNameText.color = Color.black;
            fileNameText.text = "Loading...";
        }
    }

    void CompleteLoading(AudioClip clip)
    {
        // On failure neither audio source is changed, so the previous clip keeps playing.
        if (clip == null || clip.loadState != AudioDataLoadState.Loaded)
        {
            fileNameText.color = Color.red;
            fileNameText.text = "Error";
            return;
        }

        audioSource.clip = clip;
        if (secondAudioSource != null)
        {
            secondAudioSource.clip = clip;
        }

        var name = clip.name;
        fileNameText.text = name;
    }

    IEnumerator LoadingAudioWWW(string fileName)
    {
        // A local path is turned into a file URL so that WWW can read it.
        WWW www = new WWW("file://" + fileName);
        yield return www;

        var audioClip = www.GetAudioClip(false, false);
        www.Dispose();
        audioClip.name = Path.GetFileName(fileName);
        CompleteLoading(audioClip);
    }

    IEnumerator LoadingAudioCompressed(string fileName)
    {
        AudioClip clip = null;
        using (var pcm = new Mp3FileReader(fileName))
        {
            var waveProvider = pcm.ToSampleProvider();
            // The stream length is in bytes, so dividing by bytes per sample gives the total
            // sample count across all channels. For example, 4,000,000 bytes of 16-bit audio gives
            // 2,000,000 samples.
            var length = pcm.Length / (pcm.WaveFormat.BitsPerSample / 8);

            var data = new float[length];
            // Decoding runs on a worker task so frames keep rendering, and the coroutine polls
            // until the task finishes. The reader stays open across the wait because the using
            // block has not ended.
            var task = new Task(() =>
            {
                waveProvider.Read(data, 0, data.Length);
            });
            task.Start();
            yield return new WaitUntil(() => task.IsCompleted);

            // AudioClip.Create takes samples per channel, so the interleaved total is divided by
            // the channel count.
            clip = AudioClip.Create(Path.GetFileName(fileName), data.Length / waveProvider.WaveFormat.Channels, waveProvider.WaveFormat.Channels, waveProvider.WaveFormat.SampleRate, false);
            clip.SetData(data, 0);
        }

        CompleteLoading(clip);
    }

}
