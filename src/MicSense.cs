/*
 * Samples the first microphone in repeated short recordings and reports how loud the latest one
 * was relative to the loudest heard so far. Start picks the device and launches MicLoop, which
 * keeps refreshing lastMicLevel for getMicLevel to read; callers get a value from 0 to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

//This script gets the mic value that gets blown into the mic
public class MicSense : MonoBehaviour
{
    public AudioSource audioSource1;
    private string _device;
    private float lastMicLevel;
    /// <summary>
    /// Divisor for getMicLevel; starts at 0.1 and only rises, to the loudest level seen.
    /// </summary>
    private float LoudestSessionLevel = 0.1f;




    // Start is called before the first frame update
    void Start()
    {
        foreach (var device in Microphone.devices)
        {
            Debug.Log("Name: " + device);
        }

        InitMic();
        StartCoroutine("MicLoop");
    }
    void InitMic()
    {
        if (_device == null)
        {
            _device = Microphone.devices[0];

        }
    }

    void StopMicrophone()
    {
        Microphone.End(_device);
    }
    IEnumerator MicLoop()
    {
        // Records into a 1-second looping clip at 4000 Hz, stopped 0.2 s later below.
        audioSource1.clip = Microphone.Start(_device, true, 1, 4000);

        yield return new WaitForSeconds(0.2f);

        Microphone.End(_device);
        LevelMax(audioSource1.clip);
        audioSource1.Play();

        yield return new WaitForSeconds(0.05f);
        StartCoroutine("MicLoop");
    }

    public float getMicLevel()
    {
        // Raising the maximum before dividing keeps the result at most 1: a peak sample of 0.5
        // squares to 0.25, beats 0.1 and returns 1; a later 0.05 returns 0.2.
        if (LoudestSessionLevel < lastMicLevel)
        {
            Debug.Log("New Session Loudest");
            LoudestSessionLevel = lastMicLevel;
        }
        Debug.Log(lastMicLevel / LoudestSessionLevel);
        return lastMicLevel / LoudestSessionLevel;
    }




    float LevelMax(AudioClip _clipRecord)
    {
        Debug.Log("in levelmax()");
        float levelMax = 0;
        float[] waveData = new float[_clipRecord.samples * _clipRecord.channels];
        _clipRecord.GetData(waveData, 0);
        for (int i = 0; i < _clipRecord.samples * _clipRecord.channels; i++)
        {
            // Squaring counts negative swings too, so levelMax is peak power rather than
            // amplitude.
            float wavePeak = waveData[i] * waveData[i];
            if (levelMax < wavePeak)
            {
                levelMax = wavePeak;
            }
        }

        lastMicLevel = levelMax;
        return levelMax;


    }

}
