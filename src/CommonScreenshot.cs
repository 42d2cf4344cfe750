/*
 * Delays a screen capture: TakeScreenshot arms a countdown, and TryToTakeScreenshot, called each
 * frame with the frame time, captures once when the timer drops below zero and returns true on
 * that frame.
 */
using UnityEngine;

public class CommonScreenshot
{
    public bool takeScreenshot;
    public string name;
    public float timer;
    public int multiplier;

    public bool TryToTakeScreenshot(float deltaTime)
    {
        if (takeScreenshot)
        {
            timer -= deltaTime;
            if (timer < 0)
            {
                takeScreenshot = false;
                // multiplier is the supersize factor; 2 saves at twice the screen resolution.
                ScreenCapture.CaptureScreenshot(name, multiplier);
                return true;
            }
        }
        return false;
    }

    public void TakeScreenshot(string nameRef, int multiplierRef, float screenshotTimer)
    {
        name = nameRef;
        multiplier = multiplierRef;
        timer = screenshotTimer;
        takeScreenshot = true;
    }

    public void TakeScreenshotNow(string name, int multiplier)
    {
        ScreenCapture.CaptureScreenshot(name, multiplier);
    }
}
