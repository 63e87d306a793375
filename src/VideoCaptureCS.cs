/*
 * Saves every rendered frame as a numbered PNG, for example "shot 0007.png" for frame 7.
 * captureFramerate locks game time to 30 frames per second, so the frames play back at real speed.
 * If the kansio folder already exists, 1, 2 and so on are appended until the name is free.
 */
using UnityEngine;
using System.IO;

public class VideoCaptureCS : MonoBehaviour {
    public string kansio = "videokaappaus";
    private string finalKansio = string.Empty;
    private int frameRate = 30;
    private int sizeMultiplier = 1;

    void Start() {
        Time.captureFramerate = frameRate;
        finalKansio = kansio;
        int idx = 1;
        while (Directory.Exists(finalKansio)) {
            finalKansio = kansio + idx;
            idx++;
        }
        Directory.CreateDirectory(finalKansio);
    }

    void Update() {
        string folder = string.Format("{0}/shot {1:D04}.png", finalKansio, Time.frameCount);
        Application.CaptureScreenshot(folder, sizeMultiplier);
    }
}
