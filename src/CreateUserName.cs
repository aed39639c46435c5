/*
 * Runs the first-launch user-name prompt. If a name is already saved, the object hides itself at
 * Start; otherwise it plays the tutorial tween and collects typed text. Return or the save button
 * runs CheckName, which asks a web endpoint whether the lower-cased name is taken; if it is not,
 * UploadName registers it with the device ID. The uploading flag blocks editing and repeat
 * submissions while a request is in flight. A taken name clears the input for another try, while
 * other replies and errors end in success or noSuccess, which hide the prompt and may show the
 * tutorial.
 */
using UnityEngine;
using System.Collections;

public class CreateUserName : MonoBehaviour
{
    public UILabel userNameText;
    public UILabel warningText;
    public GameObject saveButton;
    public GameObject textBox;

    public Camera UICam;
    private string userName = string.Empty;

    /// <summary>
    /// True from submission until the server reply is handled; it blocks editing and new
    /// submissions.
    /// </summary>
    private bool uploading;

    public TweenColor tutorialColor;
    public GameObject tutorial;


    private TouchScreenKeyboard touchKeyboard;

    private bool pc;

    private const int maxTextLength = 16;

    void Start()
    {
        // A stored name means the prompt was completed before, so it is disabled at once.
        if (PlayerPrefs.GetString("UserName") != string.Empty)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            tutorialColor.Play();
        }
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
        if (!uploading)
        {
            if (pc)
            {
                editName();
            }
            else
            {
                editNameTouch();
            }
        }

        // Return submits only with a non-empty name and no request pending.
        if (Input.GetKeyDown(KeyCode.Return) && userName != string.Empty && !uploading)
        {
            StartCoroutine(CheckName(userName));
        }

        if (Input.GetMouseButtonUp(0))
        {
            Ray inputRay = UICam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(inputRay, out hit, 100))
            {
                if (hit.collider.gameObject == saveButton && userName != string.Empty && !uploading)
                {
                    StartCoroutine(CheckName(userName));
                }

                // Tapping the text box opens the system keyboard seeded with the current name;
                // editNameTouch reads the keyboard only once it exists.
                if (hit.collider.gameObject == textBox)
                {
                    touchKeyboard = TouchScreenKeyboard.Open(userName, TouchScreenKeyboardType.Default);
                }
            }
        }
    }

    private void editName()
    {
        char c;
        string s = Input.inputString;

        for (int i = 0; i < s.Length; i++)
        {
            c = s[i];

            // Character 8 deletes, newlines and returns are ignored, and spaces become
            // underscores; the name is then cut to 16 characters after the label is drawn.
            if (userName.Length > 1 && c == 8)
            {
                userName = userName.Remove(userName.Length - 1);
            }
            else if (userName.Length == 1 && c == 8)
            {
                userName = string.Empty;
            }
            else if (c == '\n' || c == '\r' || c == 8) { }
            else
            {
                userName += c;
            }
            userName = userName.Replace(' ', '_');
            userNameText.text = userName;
        }
        userNameText.text = (userName + "|");

        if (userName.Length > maxTextLength)
        {
            userName = userName.Remove(maxTextLength);
        }

        if (userName == string.Empty)
        {
            userName = string.Empty;
        }
    }

    private void editNameTouch()
    {
        if (touchKeyboard != null)
        {
            touchKeyboard.text = touchKeyboard.text.Replace(' ', '_');
            touchKeyboard.text = touchKeyboard.text.Replace('\n', '_');
            touchKeyboard.text = touchKeyboard.text.Replace('\r', '_');

            if (touchKeyboard.text.Length > maxTextLength)
            {
                touchKeyboard.text = touchKeyboard.text.Remove(maxTextLength);
            }
            userName = touchKeyboard.text;
        }
        userNameText.text = (userName + "|");
    }

    public IEnumerator CheckName(string enteredName)
    {
        uploading = true;
        warningText.text = "Loading...";
        WWWForm form = new WWWForm();
        form.AddField("Action", "Check");
        // Only the lower-cased name is sent for the check, so the check cannot tell "Bob" from
        // "bob".
        form.AddField("enteredNameLower", enteredName.ToLower());
        form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);

        string url = "http://belvono.com/TruckTrials2/UserNames.php";
        WWW upload = new WWW(url, form);
        yield return upload;
        if (upload.error != null)
        {
            warningText.text = "Can't connect, please try again later.";
            uploading = false;

            // After a connection failure the prompt closes 2 seconds later without saving a name.
            Invoke("noSuccess", 2);
        }
        else
        {
            print(upload.text);
            // Any reply containing "Used" counts as taken; the keyboard buffer is cleared as well,
            // so the next frame shows an empty field.
            if (upload.text.Contains("Used"))
            {
                warningText.text = "User name taken, please choose another.";
                uploading = false;
                userName = string.Empty;
                if (touchKeyboard != null)
                {
                    touchKeyboard.text = string.Empty;
                }
            }
            else
            {
                StartCoroutine(UploadName(enteredName));
            }
        }
    }

    public IEnumerator UploadName(string acceptedName)
    {
        WWWForm form = new WWWForm();
        form.AddField("Action", "Upload");
        form.AddField("enteredName", acceptedName);
        form.AddField("enteredNameLower", acceptedName.ToLower());
        form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);

        string url = "http://belvono.com/TruckTrials2/UserNames.php";
        WWW upload = new WWW(url, form);
        yield return upload;
        if (upload.error != null)
        {
            warningText.text = "Can't connect, please try again later.";
            uploading = false;

            Invoke("noSuccess", 2);

        }
        else if (upload.text == "Complete ")
        {
            // This branch needs the reply to equal "Complete " exactly, including the trailing
            // space.
            warningText.text = "Done.";
            print("Done");
            Invoke("success", 0.5f);
        }
        else if (upload.text.Contains("Duplicate entry"))
        {
            // A "Duplicate entry" reply is accepted like a fresh registration and greets the
            // player as returning.
            warningText.text = "Welcome back " + userName + "!";
            uploading = false;
            Invoke("success", 0.5f);
        }
        else
        {
            // Any other reply is shown as-is before the prompt closes.
            warningText.text = upload.text;
            uploading = false;
            Invoke("noSuccess", 2);
        }

        // Cleared on every path once the reply is handled.
        uploading = false;
    }

    void success()
    {
        PlayerPrefs.SetString("UserName", userName);

        gameObject.SetActive(false);

        // The tutorial appears only while doneTut is still 0.
        if (PlayerPrefs.GetInt("doneTut") == 0)
        {
            tutorial.SetActive(true);
        }
    }

    void noSuccess()
    {
        gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("doneTut") == 0)
        {
            tutorial.SetActive(true);
        }
        // Unlike success, this path sets doneTut, so the tutorial is not offered again.
        PlayerPrefs.SetInt("doneTut", 1);
    }
}
