/*
 * Exercises the splash, menu and garage scenes with typed text, keys, clicks and drags, and starts
 * a local server where names or codes must be checked. Assertions read menu positions, labels,
 * PlayerPrefs and what the audio and link stubs print, so each test pins one visible outcome of
 * its input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    static MenuButtons buttons => find<MenuButtons>("Menu");

    [Fact]
    public void UserNameIsAcceptedTakenAndWelcomedBack()
    {
        startServer();
        run("wait 2.1", "type Driver", "key Return", "wait 1");
        Assert.Equal("Driver", PlayerPrefs.GetString("UserName"));
        Assert.Null(find("UserName"));

        // Changing the device id makes the same name belong to another player. DRIVER is refused,
        // so names match regardless of case, and the original device is welcomed back.
        string device = SystemInfo.deviceUniqueIdentifier;
        SystemInfo.deviceUniqueIdentifier = "another phone";
        PlayerPrefs.SetString("UserName", string.Empty);
        Application.LoadLevel(1);
        run("wait 0.1", "type DRIVER", "key Return", "wait 0.1");
        Assert.Equal("User name taken, please choose another.", text("Warning"));

        SystemInfo.deviceUniqueIdentifier = device;
        run("type Driver", "key Return", "wait 0.1");
        Assert.Equal("Welcome back Driver!", text("Warning"));
    }

    [Fact]
    public void UserNameWithoutServerCantConnectAndAnEmptyNameSendsNothing()
    {
        // An empty name sends nothing and leaves the warning blank. With no server the warning
        // shows, and after two seconds the panel closes anyway and the tutorial appears.
        run("wait 2.1", "key Return", "wait 0.1");
        Assert.Equal(string.Empty, text("Warning"));
        run("type Driver", "key Return", "wait 0.1");
        Assert.Equal("Can't connect, please try again later.", text("Warning"));
        run("wait 2");
        Assert.Null(find("UserName"));
        Assert.NotNull(find("Tutorial"));
    }

    [Fact]
    public void PhoneTypesTheNameOnTheTouchKeyboard()
    {
        Application.platform = RuntimePlatform.Android;
        run("wait 2.1", "click NameBox", "type Trucker", "wait 0.1");
        // On Android the touch keyboard fills the label, which ends in a | mark.
        Assert.Equal("Trucker|", text("NameText"));
    }

    [Fact]
    public void CoinCodePaysOnce()
    {
        startServer();
        menu();
        run("click Options", "click CodeBox", "type WELCOME", "wait 0.1");
        // The code pays 500 once; typing it again leaves the money unchanged.
        Assert.Equal(500, PlayerPrefs.GetInt("Money"));
        Assert.Equal("500", buttons.garageScript.moneyText.text);
        run("type WELCOME", "wait 0.1");
        Assert.Equal(500, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void MenusSlideInAndBackGoesOutThenQuits()
    {
        menu();
        run("click Garage");
        // The garage slides in and the main buttons move down. Escape moves them back within 0.6
        // s, and Escape with no menu open asks to quit.
        Assert.Equal(246.2f, find("GarageMenu").transform.position.y, 3);
        Assert.Equal(238, find("MainButtons").transform.position.y, 3);
        run("key Escape", "wait 0.6");
        Assert.Equal(241.9f, find("MainButtons").transform.position.y, 3);
        Assert.Null(find("GarageMenu"));
        Assert.False(Application.quitRequested);
        run("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BackLeavesTheDealerTheEditModeAndTheShop()
    {
        menu();
        run("click Garage");
        VehicleEditor garage = buttons.garageScript;
        garage.dealerMode = true;
        garage.dealerVehicle = 1;
        // Each Escape leaves one mode, dealer mode before edit mode; after that the store closes
        // and the garage is back in place.
        run("key Escape");
        Assert.False(garage.dealerMode);
        Assert.Single(garage.truckPartsScript.upgrades);
        garage.editMode = true;
        run("key Escape");
        Assert.False(garage.editMode);
        garage.dealerMode = true;
        run("click Store", "key Escape", "wait 0.6");
        Assert.Null(find("StoreMenu"));
        Assert.Equal(246.2f, find("GarageMenu").transform.position.y, 3);
    }

    [Fact]
    public void PlayNeedsATruckThenLoadsTheGame()
    {
        menu();
        // With no truck owned, Play only plays a refusal sound and enables the buy button. With
        // one, loading still shows in scene 1 after 4 s, and scene 2 is reached 0.2 s later.
        buttons.editorScript.truckPartsScript.upgrades.Clear();
        run("click Play");
        Assert.Contains("MenuSounds plays CantPlay", printed);
        Assert.True(buttons.buyVehicle.enabled);
        buttons.editorScript.truckPartsScript.upgrades.Add(new TruckUpgrades());
        run("click Play", "wait 4");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(buttons.loading.activeSelf);
        run("wait 0.2");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void LinksFinalPlayAndTheGarageReturn()
    {
        menu();
        run("click MoreGames", "click Twitter", "click Everyplay");
        Assert.Contains("Application opens http://", printed);
        Assert.Contains("Application opens https://twitter.com/", printed);
        Assert.Contains("Everyplay shows /feed/game", printed);

        // FinalPlay clears GarageMode, and the garage menu comes up again.
        PlayerPrefs.SetInt("GarageMode", 1);
        run("click Garage", "click FinalPlay", "wait 0.3");
        Assert.Equal(0, PlayerPrefs.GetInt("GarageMode"));
        Assert.True(find("GarageMenu").activeSelf);
    }

    [Fact]
    public void ShadowsToggleAndReloadTheMenuKeepingTheMusic()
    {
        menu();
        run("wait 0.3");
        Assert.Contains("Music plays MenuMusic", printed);
        GameObject music = find("Music");
        run("click Options", "click ToggleShadow", "wait 0.1");
        // A value of 1 turns the sun's shadows off. The reload keeps the same Music object and
        // only one DontDestoryOnLoad.
        Assert.Equal(1, PlayerPrefs.GetInt("ShadowSetting"));
        Assert.Equal(LightShadows.None, find<Light>("Sun").shadows);
        Assert.Same(music, find("Music"));
        Assert.Single(Object.FindObjectsOfType(typeof(DontDestoryOnLoad)));
    }

    [Fact]
    public void SplashUnfreezesAndLoadsTheMenu()
    {
        // With time frozen the splash does not move on after 2.1 s; the unfreeze message lets it
        // reach the menu.
        Time.timeScale = 0;
        run("wait 2.1");
        Assert.Equal(0, Application.loadedLevel);
        find("Splash").SendMessage("unfreeze");
        run("wait 2.1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void SwipeStepsTheCameraAndItDrifts()
    {
        menu();
        Transform cam = find("Main Camera").transform;
        // Each swipe steps the camera eight units, first to z -8 and then to x 8, and lowers the
        // look-at point to -0.5. Afterwards the camera drifts within half a unit and turns to face
        // that point.
        run("drag CameraPlane -40 0");
        Assert.Equal(-8, cam.localPosition.z, 0);
        run("drag CameraPlane 40 0");
        Assert.Equal(8, cam.localPosition.x, 3);
        Assert.Equal(-0.5f, find("CamLookAt").transform.localPosition.y, 3);
        run("wait 3.1");
        Assert.InRange(cam.localPosition.x, 7.5f, 8.5f);
        Assert.NotEqual(8, cam.localPosition.x);
        run("wait 0.1");
        Vector3 toTarget = find("CamLookAt").transform.position - cam.position;
        Assert.Equal(0, Vector3.Distance(cam.rotation * Vector3.forward, toTarget * (1 / toTarget.magnitude)), 3);
    }

    [Fact]
    public void PickerTakesTheColourUnderThePointer()
    {
        menu();
        run("click Garage", "drag ColorPlane 3 3");
        ColorPicker picker = find<ColorPicker>("ColorPicker");
        // A drag of 3, 3 on the plane selects texel 7, 7 of the picker texture.
        Assert.Equal(picker.pickerTex.GetPixel(7, 7), picker.pickerColor);
    }

    [Fact]
    public void PressedWidgetDarkensAndShrinksUnlessItsTagIsSkipped()
    {
        menu();
        UISprite store = find<UISprite>("Store");
        Input.mousePosition = store.transform.position;
        Input.mouseDown = Input.mouseHeld = true;
        // Steps one 0.05 s frame directly, with the mouse flags set by hand: pressed gives colour
        // 0.7 and scale 0.9, and release restores both with a click sound.
        Engine.Step(0.05f);
        Assert.Equal(0.7f, store.color.r, 3);
        Assert.Equal(0.9f, store.transform.localScale.x, 3);
        Input.mouseHeld = false;
        Input.mouseUp = true;
        Engine.Step(0.05f);
        Assert.Equal(1, store.color.r);
        Assert.Equal(1, store.transform.localScale.x);
        Assert.Contains("MenuSounds plays ClickOff", printed);

        store.gameObject.tag = "NoClick";
        Input.mouseDown = Input.mouseHeld = true;
        Engine.Step(0.05f);
        Assert.Equal(1, store.color.r);
    }
}
