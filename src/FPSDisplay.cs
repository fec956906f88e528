/*
 * Draws a frames-per-second counter in the top-left corner and saves PNG screenshots of the main
 * camera. A shot is requested by pressing K or calling TakeHiResShot; LateUpdate then renders the
 * camera into an offscreen texture at resWidth by resHeight, reads it back and writes it to a
 * timestamped file named by ScreenShotName.
 */
using System.IO;
using System;
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    bool takeHiResShot = false;

    public int resWidth;
    public int resHeight;

    void Awake()
    {
        // The screen size is read here, since the engine does not allow it in field
        // initializers; a size the scene sets is kept.
        if (resWidth == 0)
        {
            resWidth = Screen.width;
        }
        if (resHeight == 0)
        {
            resHeight = Screen.height;
        }
    }

    private void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();
        // Sizes follow screen height with integer math: at 1080 pixels the label is 21 high and
        // the font 30.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 70;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        // Unscaled time keeps the count true while the game is paused or sped up; the cast drops
        // the fraction.
        float fps = (int)(1 / Time.unscaledDeltaTime);
        string text = fps.ToString();
        GUI.Label(rect, " " + text + " fps", style);
    }

    public static string ScreenShotName(int width, int height)
    {
        // Seconds are the finest unit, so two shots in one second share a name and the later file
        // replaces the earlier.
        return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png", Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                             width, height,
                             DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    void LateUpdate()
    {
        // OR-ing keeps a request made through TakeHiResShot until the shot is taken.
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            Camera.main.targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            Camera.main.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            // Clearing both targets returns the camera to drawing on screen.
            Camera.main.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            byte[] bytes = screenShot.EncodeToPNG();
            string filename = ScreenShotName(resWidth, resHeight);
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
            File.WriteAllBytes(filename, bytes);
            Destroy(screenShot);
            Debug.Log(string.Format("Took screenshot to: {0}", filename));
            takeHiResShot = false;
        }
    }
}
