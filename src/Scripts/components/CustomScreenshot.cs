/*
 * Checks every frame for the keypad multiply key and, when it is pressed, saves a full-resolution
 * PNG screenshot named by date and time down to milliseconds, then logs the file path.
 */
using UnityEngine;
using System.IO;

public class CustomScreenshot : AbstractMonoBehaviour
{
    protected override void Update()
    {
        base.Update();

        CheckScreenshot();
    }

    private void CheckScreenshot()
    {
        if (Input.GetKeyDown(KeyCode.KeypadMultiply))
        {
            // GetParent leaves the data folder, then two Parent steps go up further: a data path
            // of /a/b/c/Project/Assets yields /a/b/Images/Screenshots/.
            string path = Directory.GetParent(Application.dataPath).Parent.Parent + @"/Images/Screenshots/";
            Directory.CreateDirectory(path);
            path = path + System.DateTime.Now.ToString("yyyy.MM.dd") + "[" + System.DateTime.Now.ToString("HH.mm.ss.fff") + "].png";
            ScreenCapture.CaptureScreenshot(path, 1);

            Debug.Log("[GameCore] Screenshot captured!\n\r" + path);
        }
    }
}
