// The game's three scenes, built in code as the engine would load them: plain objects with box
// colliders stand for the buttons and panels, and every field that a script reads is set. The
// art is left out. The user interface lies in front of a UI camera at the origin, so that a
// point's x and y are its place on the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// These are set only by Game and read by Program's frame loop and drive command; they stay
    /// null until the Game scene is built.
    /// </summary>
    public static Rigidbody truck;
    public static Rigidbody[] wheels;
    public static GameObject ground;

    /// <summary>
    /// Scene 0 holds just a LoadScene with a delayTime of 2 that asks for scene 1, which
    /// Program.Boot maps to Menu.
    /// </summary>
    public static void Splash()
    {
        LoadScene load = make("Splash", null, 0, 0).AddComponent<LoadScene>();
        load.sceneToLoad = 1;
        load.delayTime = 2;
    }

    public static void Menu()
    {
        // This camera sits at the origin and is passed as UICam to each script below that turns
        // the mouse into a hit on the interface.
        Camera uiCam = make("UI Camera", null, 0, 0).AddComponent<Camera>();
        AudioSource sounds = make("MenuSounds", null, 0, 0).AddComponent<AudioSource>();
        // The UI root is 10 in front of the camera and its children keep their x and y. The Garage
        // button at local (-35, 0) under MainButtons, which is at (0, 241.9), is therefore at
        // world (-35, 241.9, 10).
        GameObject ui = make("UI", null, 0, 0, 10);

        // DontDestoryOnLoad keeps the music object across scene loads. A later visit to the menu
        // finds it by name and builds no second one, and the options menu then gets that surviving
        // source.
        GameObject music = GameObject.Find("Music");
        if (music == null)
        {
            music = make("Music", null, 0, 0);
            music.AddComponent<AudioSource>().clip = clip("MenuMusic");
            music.AddComponent<DontDestoryOnLoad>();
        }

        GameObject sun = make("Sun", null, 0, 10);
        sun.AddComponent<Light>().shadows = LightShadows.Soft;
        sun.AddComponent<LightShadowSetting>();

        GetTruckParts parts = truckParts();

        GameObject main = make("MainButtons", ui.transform, 0, 241.9f);
        // The main row runs along x from -35 to 35 in steps of 10, with Exit at 5 and three more
        // buttons added below at 15, 25 and 35. The array order is the order in which MenuButtons
        // gets the four buttons. The Garage button carries the tween that menu.tutorialColor uses.
        GameObject[] buttons = { button("Garage", main, -35, 0), button("Store", main, -25, 0), button("Options", main, -15, 0), button("Play", main, -5, 0) };
        GameObject exit = button("Exit", main, 5, 0);
        TweenColor tutorialColor = buttons[0].AddComponent<TweenColor>();

        // The garage, store and options menus share the place at y 280 and all start hidden.
        GameObject garage = make("GarageMenu", ui.transform, 0, 280);
        VehicleEditor editor = garage.AddComponent<VehicleEditor>();
        editor.truckPartsScript = parts;
        // The editor's Start fills the money label from PlayerPrefs.
        editor.moneyText = label("Money", garage, -30, 0);
        GameObject editorPlay = button("EditorPlay", garage, -20, 0);
        GameObject finalPlay = button("FinalPlay", garage, -10, 0);
        ColorPicker picker = make("ColorPicker", garage.transform, 20, 0).AddComponent<ColorPicker>();
        picker.UICam = uiCam;
        // The picker plane's collider is 8 by 8, matching pickerSize and the 8 by 8 texture; the
        // dot sits at z -1, in front of the plane.
        picker.pickerCollision = button("ColorPlane", picker.gameObject, 0, 0);
        picker.pickerCollision.GetComponent<BoxCollider>().size = new Vector3(8, 8, 1);
        picker.picker = make("PickerDot", picker.transform, 0, 0, -1).transform;
        picker.pickerSize = new Vector2(8, 8);
        picker.pickerTex = new Texture2D(8, 8);
        // The texture is filled so that red grows with x, green grows with y and blue falls with
        // x: pixel (0,0) is blue, (7,0) is red and (7,7) is yellow (1, 1, 0).
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                picker.pickerTex.SetPixel(x, y, new Color(x / 7f, y / 7f, 1 - x / 7f));
            }
        }

        GameObject store = make("StoreMenu", ui.transform, 0, 280);
        label("StoreTitle", store, 0, 0, "Store");

        GameObject optionsMenu = make("OptionsMenu", ui.transform, 0, 280);
        OptionsMenu options = optionsMenu.AddComponent<OptionsMenu>();
        // This is the source on the music object found or made above, so the options act on the
        // surviving music.
        options.music = music.GetComponent<AudioSource>();
        GameObject toggleShadow = button("ToggleShadow", optionsMenu, -30, 0);
        CoinCode code = make("Codes", optionsMenu.transform, 0, 0).AddComponent<CoinCode>();
        code.UICam = uiCam;
        code.textBox = button("CodeBox", code.gameObject, -10, 0);
        code.labelText = label("CodeText", code.gameObject, 0, 0);
        // The editor is the garage's VehicleEditor, whose UpdateMoney rereads Money from
        // PlayerPrefs.
        code.editor = editor;

        GameObject tutorial = make("Tutorial", ui.transform, 0, 320);
        CreateUserName userName = make("UserName", ui.transform, 0, 300).AddComponent<CreateUserName>();
        userName.UICam = uiCam;
        userName.userNameText = label("NameText", userName.gameObject, -20, 0);
        userName.warningText = label("Warning", userName.gameObject, -20, -5);
        userName.textBox = button("NameBox", userName.gameObject, 0, 0);
        userName.saveButton = button("Save", userName.gameObject, 10, 0);
        // The name box's tween and the tutorial panel at y 320 go to the user-name script; the
        // tutorial starts hidden.
        userName.tutorialColor = userName.textBox.AddComponent<TweenColor>();
        userName.tutorial = tutorial;

        // This wide strip lies outside the UI: it is 400 by 60 and centred at (0, 200, 20), so it
        // spans x -200 to 200 and y 170 to 230, behind the UI plane.
        GameObject cameraPlane = make("CameraPlane", null, 0, 200, 20);
        cameraPlane.AddComponent<BoxCollider>().size = new Vector3(400, 60, 1);
        // SliderFix lands at world (100, 200, 10), inside that strip's area but nearer the camera
        // than the strip.
        GameObject sliderFix = button("SliderFix", ui, 100, 200);

        // The menu camera starts at (0, 3, -8) and looks at a point 1 above the origin. Its side
        // and rear positions are 8 from the origin, on x and on z.
        GameObject camLookAt = make("CamLookAt", null, 0, 1);
        GameObject mainCam = make("Main Camera", null, 0, 3, -8);
        mainCam.AddComponent<Camera>();
        MenuCamMovement camMovement = mainCam.AddComponent<MenuCamMovement>();
        camMovement.targetObject = camLookAt;
        camMovement.sidePosition = new Vector3(8, 3, 0);
        camMovement.rearPosition = new Vector3(0, 3, 8);
        camMovement.moveAmount = new Vector3(0.5f, 0.3f, 0.5f);
        camMovement.UICam = uiCam;
        camMovement.cameraPlane = cameraPlane;
        camMovement.sliderFix = sliderFix;
        LookAtWithOffset look = mainCam.AddComponent<LookAtWithOffset>();
        look.target = camLookAt.transform;
        look.selectiveLook = Vector3.one;
        // PointSplinePathFollow has no members, so adding it gives the camera no behaviour.
        mainCam.AddComponent<PointSplinePathFollow>();

        MenuButtons menu = make("Menu", null, 0, 0).AddComponent<MenuButtons>();
        menu.UICam = uiCam;
        menu.buttons = buttons;
        menu.menuMoveTime = 0.5f;
        menu.garageButtons = garage;
        menu.storeMenu = store;
        menu.optionsMenu = optionsMenu;
        menu.exitButton = exit;
        menu.moreGamesButton = button("MoreGames", main, 15, 0);
        menu.twitterButton = button("Twitter", main, 25, 0);
        menu.everyplayButton = button("Everyplay", main, 35, 0);
        menu.finalPlayButton = finalPlay;
        menu.editorPlayButton = editorPlay;
        menu.toggleShadow = toggleShadow;
        menu.mainCam = mainCam;
        // The loading panel sits at y 260 under the UI and starts hidden.
        menu.loading = make("Loading", ui.transform, 0, 260);
        menu.UIParent = ui;
        menu.mainButtonsParent = main;
        // Both icons sit on the exit button; the back icon starts hidden, so the exit icon shows
        // first.
        menu.exitIcon = make("ExitIcon", exit.transform, 0, 0);
        menu.backIcon = make("BackIcon", exit.transform, 0, 0);
        menu.editorScript = editor;
        // The editor script and the garage script are the same VehicleEditor.
        menu.garageScript = editor;
        menu.levelLoadScript = menu.gameObject.AddComponent<menuLevelLoad>();
        menu.sounds = sounds;
        menu.menuSwooshIn = clip("SwooshIn");
        menu.menuSwooshOut = clip("SwooshOut");
        menu.cantPlay = clip("CantPlay");
        // The buy prompt is a label at y 230 with a scale tween, and the menu holds that tween.
        menu.buyVehicle = label("BuyTruck", ui, 0, 230, "Buy a truck").gameObject.AddComponent<TweenScale>();
        menu.tutorialColor = tutorialColor;
        menu.options = options;

        // Click handling sits on the UI camera's object. Its clickColor is a dark grey with alpha
        // 0, and the tag NoClick is listed among the dontClickTags.
        NGUIButtonclick click = uiCam.gameObject.AddComponent<NGUIButtonclick>();
        click.UICam = uiCam;
        click.soundSource = sounds;
        click.onClickSound = clip("ClickOn");
        click.offClickSound = clip("ClickOff");
        click.clickColor = new Color(0.3f, 0.3f, 0.3f, 0);
        click.dontClickTags = new List<string> { "NoClick" };
        click.changeScale = true;
        click.scaleAmount = 0.1f;

        // Each of these was wired above before being hidden, so the scripts already hold
        // references to them.
        foreach (GameObject hidden in new[] { garage, store, optionsMenu, tutorial, menu.loading, menu.backIcon })
        {
            hidden.SetActive(false);
        }
    }

    public static void Game()
    {
        Camera uiCam = make("UI Camera", null, 0, 0).AddComponent<Camera>();
        // The ground box is 1 high and centred at y -0.5, so its top is at y 0. Layer 8 is the one
        // the sign pole's mask selects, and Ground is the tag that the impact sounds name as
        // ignored.
        ground = make("Ground", null, 0, -0.5f);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        ground.layer = 8;
        ground.tag = "Ground";
        GetTruckParts parts = truckParts();

        // A box 1 high centred at y 0.5 puts the truck's bottom on the ground's top.
        GameObject truckObject = make("Truck", null, 0, 0.5f);
        truck = truckObject.AddComponent<Rigidbody>();
        truckObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        TruckControls controls = truckObject.AddComponent<TruckControls>();
        controls.Speed = 50;
        controls.damageScript = truckObject.AddComponent<ImpactMeshDeform>();
        wheels = new Rigidbody[4];
        for (int w = 0; w < 4; w++)
        {
            // Wheels sit at x -1 for even indices and 1 for odd ones, at z 1.5 for indices 0 and 1
            // and -1.5 for 2 and 3, all 0.25 below the truck's centre: Wheel3 is at (1, -0.25,
            // -1.5).
            GameObject wheel = make("Wheel" + w, truckObject.transform, w % 2 == 0 ? -1 : 1, -0.25f, w < 2 ? 1.5f : -1.5f);
            wheels[w] = wheel.AddComponent<Rigidbody>();
            CollisionParticles dust = wheel.AddComponent<CollisionParticles>();
            dust.particles = make("Dust", wheel.transform, 0, 0).AddComponent<ParticleSystem>();
            dust.emissionDistance = 0.1f;
            dust.speedThreshold = 5;
            dust.brakeThreshold = 2;
            dust.controls = controls;
        }
        // One array is shared by the controls, the motor sounds and Program, so the zeroed spin
        // from lockWheels is seen by all of them.
        controls.wheels = wheels;
        MotorSounds motor = truckObject.AddComponent<MotorSounds>();
        motor.sounds = make("Engine", truckObject.transform, 0, 0).AddComponent<AudioSource>();
        motor.startSoundSource = make("Starter", truckObject.transform, 0, 0).AddComponent<AudioSource>();
        motor.startSounds = new[] { clip("EngineStart") };
        motor.motorSounds = new[] { clip("EngineLoop") };
        motor.shiftSound = clip("Shift");
        motor.ranges = new float[] { 0, 10, 20, 40 };
        motor.pitchStart = 0.8f;
        motor.pitchRange = 0.6f;
        motor.shiftSpeedIn = 5;
        motor.shiftSpeedOut = 5;
        motor.shiftCoolDown = 0.5f;
        motor.wheels = wheels;
        motor.truckParts = parts;
        motor.controlScript = controls;
        CollisionSounds impacts = truckObject.AddComponent<CollisionSounds>();
        impacts.sounds = new[] { clip("Impact") };
        // The pitch range spans 0.9 to 1.1.
        impacts.pitchRange = new Vector2(0.9f, 1.1f);
        impacts.source = make("Impacts", truckObject.transform, 0, 0).AddComponent<AudioSource>();
        impacts.volumeMultiplier = 0.1f;
        impacts.ignoreTag = "Ground";
        // ArrowLook rides 2 above the truck's centre. The main camera starts at (0, 5, -10) and
        // matches the truck's rotation.
        GameObject arrowLook = make("ArrowLook", truckObject.transform, 0, 2);
        GameObject mainCam = make("Main Camera", null, 0, 5, -10);
        mainCam.AddComponent<Camera>();
        mainCam.AddComponent<MatchRotation>().target = truckObject.transform;

        GameObject hud = make("HUD", null, 0, 150, 10);
        LevelStuff level = make("LevelStuff", null, 0, 0).AddComponent<LevelStuff>();
        level.winCash = 100;
        level.winAgainCash = 25;
        level.goldCashBonus = 0.5f;
        level.damageCashReduction = 1;
        level.timePenalty = 2;
        level.cratePenalty = 1;
        level.timerText = label("Timer", hud, 0, 0);
        level.timerText.gameObject.AddComponent<TweenColor>();
        level.timerText.gameObject.AddComponent<TweenScale>();
        level.penaltyText = label("Penalty", hud, 0, -5);
        level.penaltyText.gameObject.AddComponent<TweenColor>();
        level.penaltyText.gameObject.AddComponent<TweenPosition>();
        level.checkpoints = label("Gates", hud, 10, 0);
        level.conesHit = label("Cones", hud, 20, 0);
        // The level script gets every HUD label, the truck body and its controls.
        level.vehicle = truck;
        level.truckStuff = controls;
        level.arrowLook = arrowLook.transform;
        level.arrowUI = make("Arrow", hud.transform, 30, 0).transform;
        level.mainCam = mainCam.transform;
        level.audioSource = make("LevelSounds", null, 0, 0).AddComponent<AudioSource>();
        level.penaltySound = clip("Penalty");
        level.checkpointSound = clip("Gate");
        level.finishSound = clip("Finish");

        NGUITouchButtonClick touch = make("TouchInput", null, 0, 0).AddComponent<NGUITouchButtonClick>();
        touch.UICam = uiCam;
        touch.clickColor = new Color(0.3f, 0.3f, 0.3f, 0);
        touch.scaleAmount = 0.2f;
        foreach (string name in new[] { "Gas", "Brake" })
        {
            // Gas sits at x -40 and Brake at -30 on the HUD; each is a button with a touch
            // component.
            button(name, hud, name == "Gas" ? -40 : -30, 0).AddComponent<NGUITouchButton>();
        }

        WorldCollideSounds worldSounds = make("WorldSounds", null, 0, 0).AddComponent<WorldCollideSounds>();
        // The audio source is on the WorldSounds object itself, so playSound moves that whole
        // object to each hit point.
        worldSounds.source = worldSounds.gameObject.AddComponent<AudioSource>();
        worldSounds.volumeMultiplier = 0.1f;

        // Templates for the level editor sit 100 below the ground and are hidden at the end, so
        // they take no part in play.
        GameObject prefabs = make("Prefabs", null, 0, -100);
        // Piece weights are 0 for the platform and the sign, 1 for the cone and 20 for the crate.
        // Each piece's hit clip is its name plus Hit, for example CrateHit.
        GameObject platform = piece("StartingPlatform", prefabs, worldSounds, 0);
        // The start gate stands at (0, 1, 2) on the platform and opens to 90 degrees about y.
        make("Gate", platform.transform, 0, 1, 2).AddComponent<TriggerRotate>().openRotation = new Vector3(0, 90, 0);
        GameObject cone = piece("Cone", prefabs, worldSounds, 1);
        CheckpointCone coneScript = cone.AddComponent<CheckpointCone>();
        coneScript.celebration = make("Celebration", cone.transform, 0, 1);
        coneScript.celebration.SetActive(false);
        coneScript.line = cone.AddComponent<LineRenderer>();
        coneScript.level = level;
        make("ConeTop", cone.transform, 0, 0).tag = "CheckpointCone";
        GameObject crate = piece("Crate", prefabs, worldSounds, 20);
        GameObject sign = piece("Sign", prefabs, worldSounds, 0);
        GameObject pole = make("Pole", sign.transform, 0, 0);
        pole.transform.localEulerAngles = new Vector3(-90, 0, 0);
        // The pole is turned -90 degrees about x; its mask 1 << 8 = 256 covers only layer 8, the
        // ground's layer.
        pole.AddComponent<ExtendingPole>().mask = new LayerMask { value = 1 << 8 };
        GameObject gate = make("Checkpoint", prefabs.transform, 0, 0);
        gate.tag = "Checkpoint";
        // The checkpoint template is a trigger, so Program's hit command sends it OnTriggerEnter,
        // which counts it and destroys it.
        gate.AddComponent<BoxCollider>().isTrigger = true;
        Checkpoint checkpoint = gate.AddComponent<Checkpoint>();
        // Middle sits 0.5 along x from the gate's centre.
        checkpoint.lookAtObject = make("Middle", gate.transform, 0.5f, 0).transform;
        checkpoint.level = level;

        LevelEditor editor = make("Level Editor", null, 0, 0).AddComponent<LevelEditor>();
        editor.levelPieces = new List<GameObject> { platform, cone, crate, sign };
        // The editor holds the four templates and starts disabled.
        editor.enabled = false;
        LevelReadAndWrite loader = make("Level", null, 0, 0).AddComponent<LevelReadAndWrite>();
        loader.editorScript = editor;
        loader.checkpointTrigger = gate;

        GameObject levels = make("Levels", null, 0, 200, 10);
        LevelSelection select = levels.AddComponent<LevelSelection>();
        select.levelLoader = loader;
        // Levels come from the Levels folder beside the program, and Directory.GetFiles throws if
        // that folder is missing. Files are sorted by path and named without their extension, so
        // Levels/02.txt becomes a TextAsset named 02 that comes after 01.
        select.levels = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Levels"), "*.txt").OrderBy(f => f)
            .Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        select.levelSectionPanel = make("LevelSectionPanel", levels.transform, 0, 0);
        GameObject list = make("List", select.levelSectionPanel.transform, 0, 0);
        list.AddComponent<UIDraggablePanel>();
        list.AddComponent<UICenterOnChild>();
        select.listParent = list.transform;
        // The level button template holds a name label and, at z -1 in front of it, a lock whose
        // Unlock just hides it.
        select.levelButton = button("LevelButton", list, 0, 0);
        label("LevelName", select.levelButton, 0, 0);
        GameObject levelLock = button("Lock", select.levelButton, 0, 0);
        levelLock.transform.localPosition = new Vector3(0, 0, -1);
        levelLock.AddComponent<UnlockAnimation>();
        select.levelButtonSize = 10;
        select.buttonUpScale = 0.5f;
        select.clickDragSensitivity = 3;
        select.titleText = label("Title", levels, 20, 30, "Select Level");
        select.time = label("BestTime", levels, 20, 20);
        select.time.gameObject.AddComponent<TweenColor>();
        select.time.gameObject.AddComponent<TweenScale>();
        select.time.gameObject.AddComponent<AudioSource>().clip = clip("NewBest");
        select.rank = label("Rank", levels, 20, 15);
        select.conesHit = label("BestCones", levels, 20, 10);
        select.goldGear = make("GoldGear", levels.transform, 30, 10);
        select.goldGear.AddComponent<TweenPosition>();
        select.goldGear.AddComponent<TweenScale>();
        select.goldGear.AddComponent<AudioSource>().clip = clip("GoldGear");
        select.gearBurst = make("GearBurst", levels.transform, 30, 10).AddComponent<ParticleSystem>();
        select.leaderboardButton = button("LeaderboardButton", levels, 30, 0);
        select.backButton = button("Back", levels, 50, 0);
        select.highscorePanel = make("HighscorePanel", levels.transform, 20, -10);
        select.scrollBar = make("ScrollBar", levels.transform, -10, 0);
        select.UICam = uiCam;
        select.levelStuff = level;

        OnlineScoreHandler scores = make("Scores", null, 0, 0).AddComponent<OnlineScoreHandler>();
        // Rank starts as an empty string, and the score message below starts hidden.
        scores.rank = string.Empty;
        scores.scoreMessage = label("ScoreMessage", levels, 20, 40, "Your time will be uploaded later.").gameObject;
        select.onlineScores = scores;
        LeaderBoardCreator board = make("Leaderboard", levels.transform, 40, 0).AddComponent<LeaderBoardCreator>();
        board.onlineScores = scores;
        board.levelSelect = select;
        board.list = label("Rows", board.gameObject, 0, 0);
        // The board and the score handler point to each other. The board starts hidden and asks
        // for scores each time it is enabled.
        scores.visualBoard = board;
        select.leaderboard = board.gameObject;

        InGameButtons inGame = make("InGameButtons", null, 0, 0).AddComponent<InGameButtons>();
        inGame.levelStuff = level;
        inGame.levelSelection = select;
        select.buttonScript = inGame;
        // The in-game buttons, the level and the level selection are wired both ways.
        level.pauseStuff = inGame;

        EndLevelInfo end = make("EndLevel", levels.transform, 60, 0).AddComponent<EndLevelInfo>();
        // One object serves as both the selection's end panel and the level's end panel; its
        // script is linked back to the level and the selection.
        select.endLevelPanel = level.levelEndStuff = end.gameObject;
        level.endLevelStuff = end;
        end.levelStuffScript = level;
        end.levelSelectScript = select;
        end.truckDamage = controls.damageScript;
        end.title = select.titleText;
        end.time = label("Time", end.gameObject, 0, 20);
        end.money = label("Money", end.gameObject, 0, 10);
        end.moneyPenalty = label("MoneyChange", end.gameObject, 10, 10);
        foreach (UILabel scaled in new[] { end.time, end.money, end.moneyPenalty })
        {
            scaled.gameObject.AddComponent<TweenScale>();
        }
        end.baseCash = label("BaseCash", end.gameObject, 0, 5);
        end.bonusCash = label("BonusCash", end.gameObject, 0, 0);
        end.damageCash = label("DamageCash", end.gameObject, 0, -5);
        end.continueButton = button("Continue", end.gameObject, 0, -20);
        end.restartButton = button("Restart", end.gameObject, 10, -20);
        end.garageButton = button("GarageButton", end.gameObject, 20, -20);
        end.everyPlayButton = button("Replay", end.gameObject, 30, -20);
        end.everyPlayMenu = make("RecordingMenu", end.transform, 0, -30);
        end.everyPlayClose = button("RecordingClose", end.everyPlayMenu, 0, 0);
        end.replayMessage = label("ReplayMessage", end.gameObject, 30, -25, "Watch your replay!").gameObject;
        end.purchaseUpgradesMenu = make("UpgradeMenu", end.transform, 0, -40);
        end.upgradeYes = button("UpgradeYes", end.purchaseUpgradesMenu, 0, 0);
        end.upgradeNo = button("UpgradeNo", end.purchaseUpgradesMenu, 10, 0);
        // The end panel shares the selection's back button, which starts hidden.
        end.backButton = select.backButton;
        end.pauseButton = button("Pause", hud, 40, 0);
        end.leaderBoardCover = make("LeaderboardCover", end.transform, 0, 0);
        // The end panel gets the selection's level panel and scroll bar as its list parent and
        // scroll bar.
        end.listParent = select.levelSectionPanel;
        end.scrollBar = select.scrollBar;
        end.UICam = uiCam;
        end.onlineScores = scores;
        end.truckParts = parts;
        end.endLevelSounds = make("EndSounds", end.transform, 0, 0).AddComponent<AudioSource>();
        end.popIn = clip("PopIn");
        end.cashSound = clip("Cash");

        EverPlayRecord record = make("Recorder", null, 0, 0).AddComponent<EverPlayRecord>();
        record.level = level;
        record.levelSelect = select;

        // These are hidden last, after every reference to them has been taken.
        foreach (GameObject hidden in new[] { prefabs, end.gameObject, board.gameObject, select.backButton, scores.scoreMessage, end.everyPlayMenu, end.purchaseUpgradesMenu })
        {
            hidden.SetActive(false);
        }
    }

    static GetTruckParts truckParts()
    {
        // Each scene builds its own parts object, with one default upgrade entry and selectTruck
        // left at 0.
        GetTruckParts parts = make("TruckParts", null, 0, 0).AddComponent<GetTruckParts>();
        parts.upgrades = new List<TruckUpgrades> { new TruckUpgrades() };
        parts.truckStats = new TruckStats { manufacturer = "Hauler", name = "T1" };
        return parts;
    }

    static GameObject piece(string name, GameObject parent, WorldCollideSounds sounds, float weight)
    {
        GameObject piece = make(name, parent.transform, 0, 0);
        // Pieces are tagged EditorPiece and get a box collider of default size.
        piece.tag = "EditorPiece";
        piece.AddComponent<BoxCollider>();
        ObjectInfo info = piece.AddComponent<ObjectInfo>();
        info.weight = weight;
        info.soundPlayer = sounds;
        info.collideSound = clip(name + "Hit");
        return piece;
    }

    static GameObject make(string name, Transform parent, float x, float y, float z = 0)
    {
        GameObject made = new GameObject(name);
        // The position is local to the parent; with a null parent it is the world position.
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    static GameObject button(string name, GameObject parent, float x, float y)
    {
        GameObject made = make(name, parent.transform, x, y);
        // The 6 by 6 box collider means a click lands on the button within 3 of its centre in x
        // and y.
        made.AddComponent<BoxCollider>().size = new Vector3(6, 6, 1);
        made.AddComponent<UISprite>();
        return made;
    }

    static UILabel label(string name, GameObject parent, float x, float y, string text = "")
    {
        UILabel made = make(name, parent.transform, x, y).AddComponent<UILabel>();
        made.text = text;
        return made;
    }

    /// <summary>
    /// Clips carry only a name and no sound data.
    /// </summary>
    static AudioClip clip(string name) => new AudioClip { name = name };
}
