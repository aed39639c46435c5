/*
 * Drives the truck in the game scene and checks what follows from its movement and hits: the
 * recording stub, wheel dust and spin limits, impact sounds and damage, the engine sound, touch
 * buttons and the follow camera.
 */
using UnityEngine;
using Xunit;

public class TruckTests : Game
{
    [Fact]
    public void RecordingFollowsTheTimerPausesAndStopsAtTheFinish()
    {
        game();
        run("drive 0 8");
        // Recording starts as the truck moves, pauses while timeScale is 0, resumes at 1, and
        // stops at the finish, tagged with the level name.
        Assert.True(Everyplay.IsRecording());
        Time.timeScale = 0;
        run("wait 0.1");
        Time.timeScale = 1;
        run("wait 0.1");
        Assert.Contains("Everyplay pauses recording", printed);
        Assert.Contains("Everyplay resumes recording", printed);
        finishLevel();
        Assert.False(Everyplay.IsRecording());
        Assert.Contains("Everyplay metadata level_name: Level1", printed);
    }

    [Fact]
    public void RecordingStopsOnRestartAndIsOffBySetting()
    {
        game();
        run("drive 0 8", "drive 0 0");
        // Restarting stops the recording, and DontUseEveryPlay keeps a new run from starting one.
        find<LevelStuff>("LevelStuff").startGame();
        run("wait 0.1");
        Assert.False(Everyplay.IsRecording());
        PlayerPrefs.SetInt("DontUseEveryPlay", 1);
        Application.LoadLevel(2);
        run("wait 0.1", "drive 0 8");
        Assert.False(Everyplay.IsRecording());
    }

    [Fact]
    public void WheelsRaiseDustWhileSpinningOrSkiddingOnTheGround()
    {
        game();
        CollisionParticles wheel = find<CollisionParticles>("Wheel0");
        run("drive 0 8", "wait 0.1");
        // Full throttle raises dust, with a spin limit of 50 on the ground. Gentle driving stops
        // the dust, braking brings it back, and leaving the ground raises the limit to 65.
        Assert.True(wheel.particles.enableEmission);
        Assert.Equal(50, wheel.GetComponent<Rigidbody>().maxAngularVelocity);
        run("drive 0 1.5", "wait 0.1");
        Assert.False(wheel.particles.enableEmission);
        wheel.controls.braking = true;
        run("wait 0.1");
        Assert.True(wheel.particles.enableEmission);
        wheel.SendMessage("OnCollisionExit", SendMessageOptions.DontRequireReceiver);
        Assert.Equal(65, wheel.GetComponent<Rigidbody>().maxAngularVelocity);
    }

    [Fact]
    public void ImpactsPiecesAndTheEngineSound()
    {
        game();
        run("drive 0 8", "hit Crate(Clone)");
        // A crate hit plays the impact and crate sounds at 0.8 and adds 8 damage. The ground hit
        // plays an impact without CrateHit, so only one split piece mentions it.
        Assert.Contains("Impacts plays Impact at volume 0.8", printed);
        Assert.Contains("WorldSounds plays CrateHit at volume 0.8", printed);
        Assert.Equal(8, find<ImpactMeshDeform>("Truck").amountOfDamage);
        run("hit Ground");
        Assert.Single(printed.Split("Impacts plays"), s => s.Contains("CrateHit"));
        run("wait 0.6");
        Assert.Contains("Engine plays EngineLoop", printed);
        Assert.Contains("Engine plays Shift", printed);
        // After 0.6 s at full throttle the engine loop and a gear shift have played, and the pitch
        // is 1.16.
        Assert.Equal(1.16f, find<AudioSource>("Engine").pitch, 3);
    }

    [Fact]
    public void TouchButtonDarkensAndShrinksWhileHeld()
    {
        game();
        UISprite gas = find<UISprite>("Gas");
        Input.mousePosition = gas.transform.position;
        Input.mouseDown = Input.mouseHeld = true;
        run("wait 0.1");
        // While held, the gas button shrinks to 0.8, not the 0.9 of menu widgets, and darkens to
        // 0.7.
        Assert.Equal(0.8f, gas.transform.localScale.x, 3);
        Assert.Equal(0.7f, gas.color.r, 3);
        Input.mouseHeld = false;
        run("wait 0.1");
        Assert.Equal(1, gas.transform.localScale.x);
        Assert.Equal(1, gas.color.r);
    }

    [Fact]
    public void CameraMatchesTheTruckAndThePoleReachesTheGround()
    {
        game();
        find("Truck").transform.eulerAngles = new Vector3(0, 45, 0);
        run("wait 0.3");
        Assert.Equal(45, find("Main Camera").transform.eulerAngles.y, 3);
        // The pole spans 3 units. In play, raising the sign leaves it at 3, while with the editor
        // on it stretches to 4.
        Transform pole = find("Pole").transform;
        Assert.Equal(3, pole.localScale.z, 3);
        find("Sign(Clone)").transform.position += Vector3.up;
        run("wait 0.3");
        Assert.Equal(3, pole.localScale.z, 3);
    }

    [Fact]
    public void PoleKeepsReachingWhileTheEditorIsOn()
    {
        menu();
        Application.LoadLevel(2);
        run("wait 0.05");
        find<LevelEditor>("Level Editor").enabled = true;
        run("wait 0.3");
        find("Sign(Clone)").transform.position += Vector3.up;
        run("wait 0.3");
        Assert.Equal(4, find("Pole").transform.localScale.z, 3);
    }
}
