/*
 * Tests of the mission level's security and objectives: cheats set through "set" commands, the
 * panning security camera and its line of sight, lasers, the generator, the key gate, the keypad
 * pin and the hostage drop zone. Most tests load the level without enemies and place the player at
 * fixed floor coordinates near each feature. The base alert is read from the player's movement
 * component, and mission progress from the Mission object's flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : Game
{
    static bool Alerted => Get<CharacterMovementScript>("Player").BaseAlerted;
    static missionONE Mission => Get<missionONE>("Mission");

    [Fact]
    public void CheatsSetInTheInspectorTakeEffect()
    {
        OneEnemy(20, 30);
        Put("Player", 20, 38);
        // Each cheat is a "Player Cheats.<field> <value>" set command, applied before any frame
        // plays.
        foreach (var cheat in new[] { "timeScale 0.5", "GodMode true", "InfiniteAmmo true", "DebugMode true", "EnemiesNoRecoil true", "OverrideLogicManager true", "customLogicPoint 2" })
            Program.Run("set Player Cheats." + cheat);
        Play(0.1f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Obj("DebugGraph").activeSelf);
        // Forcing shot detection makes the enemy engage, so the cheats below are tested under
        // fire: infinite ammo keeps 12 rounds, god mode keeps 100 health and enemies without
        // recoil leave the fire point in place.
        Get<EnemyDetector>("Enemy1").ShotDetection();
        Vector3 firePoint = Obj("Enemy1FirePoint").transform.localPosition;
        Play(2.5f, "Aim");
        Play(0.02f, "Aim", "Fire1");
        Assert.Equal(12, Get<GunInfo>("Handgun").ammoInMagazine);
        Assert.Equal(100, Get<Health>("Player").currentHealth);
        Assert.Contains("Player", EngineHost.Logs);
        Assert.Equal(firePoint, Obj("Enemy1FirePoint").transform.localPosition);
        var logic = Get<EnemyLogicManager>("Enemy1");
        // With the custom point of 2, the enemy's logicPoint is checked against twice its private
        // cowardness field, to 3 decimal places.
        Assert.Equal(2 * (float)Field(logic, "cowardness"), logic.logicPoint, 3);
        Program.Run("set Player Cheats.DebugMode false");
        Program.Run("set Player Cheats.GodMode false");
        Play(0.04f);
        Assert.False(Obj("DebugGraph").activeSelf);
        Assert.False(Get<Health>("Player").GodMode);
    }

    [Fact]
    public void SecurityCameraPansBackAndForthAndAlertsOnHalfASecondOfClearView()
    {
        Level();
        Play(1);
        // Angles are checked within 1 degree: about 20 after 1 second and about 50 after 3.5
        // seconds in total.
        Assert.Equal(20, Obj("CameraPivot").transform.localEulerAngles.z, 1.0);
        Play(2.5f);
        Assert.Equal(50, Obj("CameraPivot").transform.localEulerAngles.z, 1.0);
        Put("Player", 0, 20);
        // After 0.4 seconds in view there is no alert yet; by 0.6 seconds there is, which brackets
        // the half-second threshold.
        Play(0.4f);
        Assert.False(Alerted);
        Play(0.2f);
        Assert.True(Alerted);
    }

    [Fact]
    public void SecurityCameraLosesAPlayerWhoHidesBehindACrate()
    {
        Level();
        Put("Player", 0, 20);
        Play(0.2f);
        Assert.True(Get<SecurityCamera>("SecurityCamera").canSeePlayer);
        // Moving to (3.5, 19) puts a crate between the player and the camera.
        Put("Player", 3.5f, 19);
        Play(1);
        Assert.False(Get<SecurityCamera>("SecurityCamera").canSeePlayer);
        Assert.False(Alerted);
    }

    [Fact]
    public void TouchingALaserAlertsTheBaseAndTheBannerShows()
    {
        Level();
        Put("Player", -7.2f, 21);
        // The first 0.06 seconds of moving right do not reach the laser; the next 0.2 seconds do.
        Play(0.06f, "Horizontal=1");
        Assert.False(Alerted);
        Play(0.2f, "Horizontal=1");
        Assert.True(Alerted);
        Assert.True(Obj("Detected").activeSelf);
    }

    [Fact]
    public void TheGeneratorSwitchesTheSecurityOffAndTurnsItsButtonRed()
    {
        Level();
        Put("Player", -12, 12.8f);
        Play(0.02f, "E");
        Assert.True(Logged("Generator Disabled!!!"));
        // The test passes only if the camera and both lasers are all inactive.
        Assert.False(Obj("SecurityCamera").activeSelf || Obj("Laser1").activeSelf || Obj("Laser2").activeSelf);
        Assert.Equal(Color.red, Get<Renderer>("GeneratorButton").material.color);
        Put("Player", -6, 21);
        // Standing where a laser was for half a second must no longer alert the base.
        Play(0.5f);
        Assert.False(Alerted);
    }

    [Fact]
    public void TheKeyGateOpensOnlyWithTheKeyWhileThePlayerStandsInIt()
    {
        Level();
        Vector3 shut = Pos("KeyGateDoor");
        Put("Player", -4, 12.5f);
        Play(1);
        Assert.Equal(shut, Pos("KeyGateDoor"));
        // Walking onto (0, 8) picks up the key; the key object is then gone from the scene.
        Put("Player", 0, 8);
        Play(0.1f);
        Assert.True(Mission.hasKey);
        Assert.Null(GameObject.Find("Key"));
        Put("Player", 4, 12.5f);
        Play(1);
        // Standing in the code gate with only the key leaves that door shut, 8 units along x from
        // the shut key door.
        Assert.Equal(Pos("CodeGateDoor"), shut + new Vector3(8, 0, 0));
        Put("Player", -4, 12.5f);
        Play(1);
        // With the key and the player standing in it, the key gate door rises 3 units; leaving the
        // gate brings it back down.
        Assert.Equal(shut + new Vector3(0, 3, 0), Pos("KeyGateDoor"));
        Put("Player", -4, 5);
        Play(1);
        Assert.Equal(shut, Pos("KeyGateDoor"));
    }

    [Fact]
    public void TheKeypadTakesThePinThatThePinMakerPaintedAndOpensTheCodeGate()
    {
        Level();
        int[] pin = Get<PinMaker>("PinMaker").pinCode;
        Assert.True(Logged("Pin Code: " + string.Concat(pin)));
        for (int i = 0; i < 3; i++)
            Assert.Equal(Get<PinMaker>("PinMaker").colors[pin[i] - 1], Get<Renderer>("Room" + (i + 1)).material.color);
        Put("Player", 12, 12.8f);
        Play(0.02f, "E");
        Assert.True(Obj("KeypadPanel").activeSelf);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
        Assert.False(Get<PlayerCamera>("Main Camera").enabled);
        // The pin followed by an extra 1 is four digits, which must be rejected.
        foreach (int digit in pin.Append(1)) Program.Run("click Key" + digit);
        Program.Run("click Enter");
        Assert.True(Logged("False Answer"));
        Program.Run("click Clear");
        foreach (int digit in pin) Program.Run("click Key" + digit);
        Program.Run("click Enter");
        Assert.True(Logged("Correct Answer"));
        Assert.True(Mission.hasCode && Obj("KeypadLight").activeSelf);
        // GameObject.Find skips inactive objects, so null here means the keypad panel was closed.
        Assert.Null(GameObject.Find("KeypadPanel"));
        Assert.True(Get<PlayerCamera>("Main Camera").enabled);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Vector3 shut = Pos("CodeGateDoor");
        Put("Player", 4, 12.5f);
        Play(1);
        Assert.Equal(shut + new Vector3(0, 3, 0), Pos("CodeGateDoor"));
    }

    [Fact]
    public void DroppingTheHostageInTheZoneAndPressingEReturnsToTheMenu()
    {
        // E at (10, 3) picks up the hostage, E in the zone at (10, 9) drops it, and the scene must
        // stay 1 until E is pressed again.
        Level();
        Put("Player", 10, 3);
        Play(0.02f, "E");
        Put("Player", 10, 9);
        Play(0.1f);
        Play(0.02f, "E");
        Play(0.1f);
        Assert.Equal(1, EngineHost.ActiveSceneIndex);
        // Both values are set so the cheat's time scale matches the one now in force.
        Get<Cheats>("Player").timeScale = Time.timeScale = 0.5f;
        Play(0.02f, "E"); // a frame of 0.01 s, with no physics step
        Assert.Equal(0, EngineHost.ActiveSceneIndex);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
    }
}
