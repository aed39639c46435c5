/*
 * Lets the player type a redeem code and credits the money tied to it. Start launches GetCodes,
 * which posts a form to a web endpoint and fills the parallel codes and amounts arrays from a
 * reply of comma-separated code:amount pairs. Until that succeeds, codes stays null and Update
 * skips checking. Each frame, Update feeds keystrokes (desktop) or the on-screen keyboard (other
 * platforms) into text once the text box has been clicked, then compares text with every
 * downloaded code. A match not already in the PlayerPrefs used-code list adds its amount to Money
 * and appends the code to that list.
 */
using UnityEngine;
using System.Collections;

public class CoinCode : MonoBehaviour
{
    public UILabel labelText;
    public GameObject textBox;

    public Camera UICam;
    private TouchScreenKeyboard touchKeyboard;

    /// <summary>
    /// True on the Windows and macOS editors and standalone players; it picks raw keyboard input
    /// over TouchScreenKeyboard.
    /// </summary>
    private bool pc;
    /// <summary>
    /// Set when a click hits the text box and never cleared, so editing runs every frame from then
    /// on.
    /// </summary>
    private bool active;
    /// <summary>
    /// Parallel with amounts: codes[i] is redeemed for amounts[i], and GetCodes fills both
    /// together.
    /// </summary>
    private string[] codes;
    private int[] amounts;

    public VehicleEditor editor;

    private string text = string.Empty;

    private const int maxTextLength = 16;

    void Start()
    {
        StartCoroutine(GetCodes());

        if (Application.platform == RuntimePlatform.WindowsEditor
        || Application.platform == RuntimePlatform.OSXEditor
        || Application.platform == RuntimePlatform.OSXPlayer
        || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            pc = true;
        }
    }

    void Update()
    {
        // Both checks keep CheckCode from running before the codes are downloaded or while nothing
        // is typed.
        if (text != string.Empty && codes != null)
        {
            CheckCode();
        }

        if (active)
        {
            if (pc)
            {
                editCode();
            }
            else
            {
                editCodeTouch();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Raycasts from the UI camera through the cursor when the button is released; hitting
            // the text box starts editing and opens the system keyboard prefilled with the current
            // text.
            Ray inputRay = UICam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(inputRay, out hit, 100))
            {
                if (hit.collider.gameObject == textBox)
                {
                    active = true;
                    touchKeyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default);
                }
            }
        }
    }

    private void editCode()
    {
        char c;
        string s = Input.inputString;

        for (int i = 0; i < s.Length; i++)
        {
            c = s[i];

            // Character 8 is backspace: it removes the last character, or clears a one-character
            // text; newlines and returns are dropped, and every other character is appended.
            if (text.Length > 1 && c == 8)
            {
                text = text.Remove(text.Length - 1);
            }
            else if (text.Length == 1 && c == 8)
            {
                text = string.Empty;
            }
            else if (c == '\n' || c == '\r' || c == 8) { }
            else
            {
                text += c;
            }
            // Spaces become underscores, so typing "a b" stores "a_b".
            text = text.Replace(' ', '_');
        }
        labelText.text = (text + "|");

        // Caps text at maxTextLength (16) characters; the label is already set for this frame, so
        // the trimmed value shows on the next one.
        if (text.Length > maxTextLength)
        {
            text = text.Remove(maxTextLength);
        }

        if (text == string.Empty)
        {
            text = string.Empty;
        }
    }

    private void editCodeTouch()
    {
        if (touchKeyboard != null)
        {
            // Cleans the keyboard's own buffer, so the on-screen field also shows underscores and
            // never holds more than 16 characters.
            touchKeyboard.text = touchKeyboard.text.Replace(' ', '_');
            touchKeyboard.text = touchKeyboard.text.Replace('\n', '_');
            touchKeyboard.text = touchKeyboard.text.Replace('\r', '_');

            if (touchKeyboard.text.Length > maxTextLength)
            {
                touchKeyboard.text = touchKeyboard.text.Remove(maxTextLength);
            }
            text = touchKeyboard.text;
        }
        labelText.text = (text + "|");
    }

    public IEnumerator GetCodes()
    {
        WWWForm form = new WWWForm();
        form.AddField("Action", "Check");

        string url = "http://belvono.com/TruckTrials2/Codes.php";
        WWW upload = new WWW(url, form);
        yield return upload;
        if (upload.error != null)
        {
            print("No Codes: " + upload.error);
        }
        else
        {
            // A reply of "AB:100,CD:50" gives codes {AB, CD} and amounts {100, 50}; each entry
            // must hold a colon followed by an integer for temp[1] and int.Parse to succeed.
            codes = upload.text.Split(',');
            amounts = new int[codes.Length];

            for (int i = 0; i < codes.Length; i++)
            {
                string[] temp = codes[i].Split(':');
                codes[i] = temp[0];
                amounts[i] = int.Parse(temp[1]);
            }
        }
    }

    void success(int toUse)
    {
        // Money grows by the code's amount; used codes are stored as UsedCode0, UsedCode1 and so
        // on, with CodesUsed as both the count and the next index.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + amounts[toUse]);
        editor.UpdateMoney();
        PlayerPrefs.SetString("UsedCode" + PlayerPrefs.GetInt("CodesUsed"), codes[toUse]);
        PlayerPrefs.SetInt("CodesUsed", PlayerPrefs.GetInt("CodesUsed") + 1);

        // Clearing text stops CheckCode from matching the same code again on the next frame.
        text = string.Empty;
        touchKeyboard.active = false;
    }

    void CheckCode()
    {
        for (int i = 0; i < codes.Length; i++)
        {
            if (text == codes[i])
            {
                bool taken = false;
                // Scans every stored used code, so a code already in the list is not credited
                // again.
                for (int k = 0; k < PlayerPrefs.GetInt("CodesUsed"); k++)
                {
                    if (PlayerPrefs.GetString("UsedCode" + k) == codes[i])
                    {
                        taken = true;
                    }
                }
                if (!taken)
                {
                    success(i);
                }
            }
        }
    }
}
