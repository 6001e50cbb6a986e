/*
 * Tests of the player's controls on the mission level. Forward measures how far along z the player
 * moves in a given time, giving the speeds: 6 walking, 10 sprinting, 3 crouched, 2 crawling and 4
 * carrying. AimHeight measures how high the enemy aim point sits above the player, and so tells
 * which stance the player is in. Other tests cover diving, climbing, cover, carrying, the orbit
 * camera and aiming, shooting and reloading, the ladder, cover lists and the floating text.
 * Private state is read through Field, and Reload is run through Call.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class PlayerTests : Game
{
    static CharacterMovementScript Mover => Get<CharacterMovementScript>("Player");

    static float Forward(float seconds, params string[] input)
    {
        float z = Pos("Player").z;
        Play(seconds, input);
        return Pos("Player").z - z;
    }

    /// <summary>
    /// The aim point sits 0.8 above the player standing, 0.4 crouched and 0.1 crawling.
    /// </summary>
    static float AimHeight => Pos("EnemyAimTarget").y - Pos("Player").y;

    [Fact]
    public void WalksSprintsCrouchesAndCrawlsAtTheirSpeedsOnTheFloor()
    {
        Level();
        Play(0.1f);
        Assert.Equal(6, Forward(1, "Vertical=1"), 0.1);
        Assert.Equal(0.8f, AimHeight, 3);
        Assert.Equal(10, Forward(1, "Vertical=1", "Sprint"), 0.1);
        // A one-frame Crouch press crouches; holding Crouch for 0.4 seconds turns that into a
        // crawl.
        Play(0.02f, "Crouch");
        Assert.Equal(3, Forward(1, "Vertical=1"), 0.1);
        Assert.Equal(0.4f, AimHeight, 3);
        Play(0.4f, "Crouch");
        Assert.Equal(2, Forward(1, "Vertical=1"), 0.1);
        Assert.Equal(0.1f, AimHeight, 3);
        // From a crawl, one tap returns to a crouch and a second tap stands the player up,
        // grounded on the floor at a height of -0.05.
        Play(0.02f, "Crouch");
        Play(0.02f);
        Assert.True(Mover.isCrouching && !Mover.isCrawling);
        Play(0.02f, "Crouch");
        Play(0.02f);
        Assert.False(Mover.isCrouching);
        Assert.True(Get<CharacterController>("Player").isGrounded);
        Assert.Equal(-0.05f, Pos("Player").y, 3);
    }

    [Fact]
    public void DiveCarriesTheBodyForwardAndEndsCrawling()
    {
        Level();
        Play(0.1f);
        // A 0.4-second Jump is a dive, about 2.5 units forward, within 0.15.
        Assert.Equal(2.5f, Forward(0.4f, "Jump"), 0.15);
        Assert.True(Mover.isCrawling);
    }

    [Fact]
    public void ClimbPutsThePlayerOnTheBoxAfterTheAnimation()
    {
        Level();
        Put("Player", -6, 2);
        Play(0.02f, "E");
        Play(1.2f);
        // After 1.2 seconds the player is still below the floor line; 0.2 seconds later it is on
        // the box at about 1.45.
        Assert.True(Pos("Player").y < 0);
        Play(0.2f);
        Assert.Equal(1.45f, Pos("Player").y, 2);
        Assert.True(Get<CharacterController>("Player").isGrounded);
    }

    [Fact]
    public void CoverStopsWalkingSlidesAlongTheWallAndEndsPastItsEnd()
    {
        Level();
        Put("Player", 6, 2.5f);
        Play(0.02f, "Q");
        Assert.True(Logged("InCover"));
        // Once in cover, half a second of forward input moves the player less than 1 unit.
        Assert.True(Forward(0.5f, "Vertical=1") < 1);
        Play(0.5f, "Horizontal=1");
        Assert.True(Pos("Player").x > 6.5f);
        Assert.True((bool)Field(Mover, "inCover"));
        // Sliding right past the wall's end leaves cover, and normal walking speed returns.
        Play(2, "Horizontal=1");
        Assert.False((bool)Field(Mover, "inCover"));
        Assert.Equal(6, Forward(1, "Vertical=1"), 0.1);
        Put("Player", 6, 2.5f);
        Play(0.02f, "Q");
        Play(0.02f);
        // A second Q press leaves cover on demand.
        Play(0.02f, "Q");
        Assert.True(Logged("OutOfCover"));
        Assert.Equal(6, Forward(1, "Vertical=1"), 0.1);
    }

    [Fact]
    public void CarryingTheHostageOrACorpseMakesItKinematicAndTheBlockersSolidUntilDropped()
    {
        OneEnemy(2, 8);
        // 100 damage kills Enemy1, which leaves a Corpse(Clone) at its spot for the second half of
        // the test.
        Get<EnemyHealth>("Enemy1").TakeDamage(100);
        Put("Player", 10, 3);
        Play(0.02f, "E");
        Play(0.02f);
        Assert.Equal(Obj("CarryBody").transform, Obj("Hostage").transform.parent);
        Assert.True(Get<Rigidbody>("Hostage").isKinematic);
        Assert.False(Get<BoxCollider>("Hostage").enabled);
        Assert.False(Get<Collider>("Blocker1").isTrigger || Get<Collider>("Blocker2").isTrigger);
        Assert.Equal(4, Forward(1, "Vertical=1"), 0.1);
        // After the drop the hostage loses its parent and stays put while the player walks off,
        // and its collider and the blockers' trigger state come back.
        Play(0.02f, "E");
        Vector3 dropped = Pos("Hostage");
        Play(0.5f, "Vertical=1");
        Assert.Null(Obj("Hostage").transform.parent);
        Assert.Equal(dropped, Pos("Hostage"));
        Assert.True(Get<BoxCollider>("Hostage").enabled && Get<Collider>("Blocker1").isTrigger);
        Put("Player", 2, 6.6f);
        Play(0.02f, "E");
        Play(0.02f);
        Assert.Equal(Obj("CarryBody").transform, Obj("Corpse(Clone)").transform.parent);
        Assert.True(Get<Rigidbody>("Corpse(Clone)").isKinematic);
        Assert.Equal(4, Forward(1, "Vertical=1"), 0.1);
        Play(0.02f, "E");
        dropped = Pos("Corpse(Clone)");
        Play(0.5f, "Vertical=1");
        Assert.Equal(dropped, Pos("Corpse(Clone)"));
        // A dropped corpse turns non-kinematic yet still stays where it was dropped.
        Assert.False(Get<Rigidbody>("Corpse(Clone)").isKinematic);
    }

    [Fact]
    public void ADroppedEnemyStaysWhereItWasCarriedAndTheCarryPointRisesBack()
    {
        OneEnemy(10, 6);
        Put("Player", 10, 5);
        Play(0.1f);
        // The carry point's local height is recorded before any pickup, to compare after a live
        // enemy has been carried.
        float height = Obj("CarryBody").transform.localPosition.y;
        Play(0.02f, "E");
        Assert.Equal(Obj("CarryBody").transform, Obj("Enemy1").transform.parent);
        Play(0.02f);
        Vector3 carried = Pos("Enemy1");
        Play(0.02f, "E");
        Play(1);
        Assert.Equal(carried, Pos("Enemy1"));
        Put("Player", 10, 3);
        Play(0.02f);
        Play(0.02f, "E");
        Play(0.02f);
        // After carrying an enemy, picking up the hostage finds the carry point back at its first
        // height, with the hostage placed exactly on it.
        Assert.Equal(height, Obj("CarryBody").transform.localPosition.y, 3);
        Assert.Equal(Obj("CarryBody").transform.position, Pos("Hostage"));
    }

    [Fact]
    public void MouseOrbitsAimZoomsAndShowsTheGunAndAWallPullsTheCameraIn()
    {
        Level();
        Play(1);
        var camera = Obj("Main Camera").transform;
        // The camera settles 3 units from LookCamTarget, within 1.
        Assert.Equal(3, Vector3.Distance(camera.position, Pos("LookCamTarget")), 1);
        Play(0.2f, "Mouse_X=9");
        // Checked to 0 decimal places, the orbit has turned to a yaw of 180 degrees.
        Assert.Equal(18 * 10, camera.eulerAngles.y, 0);
        Play(0.1f, "Aim");
        Assert.Equal(40, Get<Camera>("Main Camera").fieldOfView);
        Assert.True(Obj("CrossHair").activeSelf && Obj("Handgun").activeSelf);
        Assert.True(Get<Animator>("PlayerBody").GetBool("HandgunOut"));
        // A scroll while aiming swaps to the rifle, whose zoom is 30 instead of the handgun's 40;
        // releasing Aim restores 60 and hides the crosshair and rifle.
        Play(0.02f, "Aim", "Mouse_ScrollWheel=1");
        Play(0.02f, "Aim");
        Assert.Equal(30, Get<Camera>("Main Camera").fieldOfView);
        Play(0.02f);
        Assert.Equal(60, Get<Camera>("Main Camera").fieldOfView);
        Assert.False(Obj("CrossHair").activeSelf || Obj("Rifle").activeSelf);
        Play(0.2f, "Mouse_X=-9");
        Play(0.5f, "Vertical=-1");
        // Backing toward a wall pulls the camera in, so its z stays above -4.8.
        Assert.True(camera.position.z > -4.8f);
    }

    [Fact]
    public void ShootingSpendsRoundsHurtsAndKillsAnEnemyAndMakesNoise()
    {
        OneEnemy(0.6f, 6);
        // With its agent off the enemy cannot move out of the line of fire.
        Get<UnityEngine.AI.NavMeshAgent>("Enemy1").enabled = false;
        Play(0.3f, "Aim");
        // The dot turns red while the aim is on the enemy.
        Assert.Equal(new Color(1, 0, 0), Get<UnityEngine.UI.Image>("CrossHairDot").color);
        Play(0.02f, "Aim", "Fire1");
        Play(0.1f, "Aim", "Fire1");
        Play(0.02f, "Aim");
        // Holding Fire1 for 0.12 seconds spends only one handgun round. The counter reads
        // reserve/magazine, and one hit takes 40 of the enemy's 100 health.
        Assert.Equal("36/11", Get<TextMeshProUGUI>("BulletCounter").text);
        Assert.Equal(60, Get<EnemyHealth>("Enemy1").currentHealth);
        Assert.True(Get<EnemyDetector>("Enemy1").playerDetected);
        Assert.Equal(12, Get<CapsuleCollider>("SoundBubble").radius);
        Play(0.02f, "Aim", "Reload");
        Play(0.02f, "Aim");
        // The reload moves one round: 36/11 becomes 35/12.
        Assert.Equal("35/12", Get<TextMeshProUGUI>("BulletCounter").text);
        Play(0.02f, "Aim", "Fire1");
        Play(0.02f, "Aim");
        Play(0.02f, "Aim", "Fire1");
        Play(0.02f, "Aim");
        // Two more hits take the enemy past its last 60 health; the enemy is gone and a corpse is
        // in its place.
        Assert.Null(GameObject.Find("Enemy1"));
        Assert.NotNull(GameObject.Find("Corpse(Clone)"));
        Play(0.02f, "Aim", "Mouse_ScrollWheel=1");
        // Holding Fire1 on the rifle for half a second fires several rounds.
        Play(0.5f, "Aim", "Fire1");
        Assert.InRange(Get<GunInfo>("Rifle").ammoInMagazine, 24, 26);
        Play(1.2f);
        // After 1.2 quiet seconds the sound bubble shrinks from 12 back to 3.
        Assert.Equal(3, Get<CapsuleCollider>("SoundBubble").radius);
    }

    [Fact]
    public void ReloadMovesOnlyTheMissingRoundsThatTheReserveHolds()
    {
        Level();
        Play(0.02f);
        var gun = Get<GunInfo>("Handgun");
        (gun.ammoInMagazine, gun.totalAmmoCount) = (5, 20);
        Call(Get<PlayerCamera>("Main Camera"), "Reload");
        // Reload fills the magazine to 12 from the reserve: 5 with 20 spare needs 7, giving (12,
        // 13); 0 with 3 spare can take only 3, giving (3, 0).
        Assert.Equal((12, 13), (gun.ammoInMagazine, gun.totalAmmoCount));
        (gun.ammoInMagazine, gun.totalAmmoCount) = (0, 3);
        Call(Get<PlayerCamera>("Main Camera"), "Reload");
        Assert.Equal((3, 0), (gun.ammoInMagazine, gun.totalAmmoCount));
    }

    [Fact]
    public void LadderGrabbedWithJumpClimbsAndLetsGoAtTheTop()
    {
        Level();
        Put("Player", -10, 0);
        // Jump at the foot of the ladder grabs it, and climbing switches off the movement script.
        Play(0.1f, "Jump");
        Assert.True(Get<ladderScript>("Ladder").isLadderClimbing);
        Assert.False(Mover.enabled);
        float y = Pos("Player").y;
        Play(0.5f, "Vertical=1");
        // Climbing for 0.5 seconds rises 1.5 units.
        Assert.Equal(y + 1.5f, Pos("Player").y, 2);
        Play(1.5f, "Vertical=1");
        Assert.False(Get<ladderScript>("Ladder").isLadderClimbing);
        Assert.True(Mover.enabled);
    }

    [Fact]
    public void CoverListsKeepTheCoversNoOtherCoverHidesFromThePlayer()
    {
        Level();
        Play(0.5f);
        var all = new[] { Obj("Cover1"), Obj("Cover2"), Obj("Cover3"), Obj("Cover4") };
        // At the start, both components list all four covers, in order.
        Assert.Equal(all, Mover.availableCovers);
        Assert.Equal(all, Get<PlayerFieldOfView>("Player").availableCovers);
        Put("Player", 15, 30);
        Play(0.22f);
        // From (15, 30), Cover3 is dropped from both lists and the rest keep their order.
        Assert.Equal(new[] { all[0], all[1], all[3] }, Mover.availableCovers);
        Assert.Equal(new[] { all[0], all[1], all[3] }, Get<PlayerFieldOfView>("Player").availableCovers);
    }

    [Fact]
    public void FloatingTextTurnsToReadTowardTheCamera()
    {
        Level();
        Play(1);
        Play(0.1f, "Mouse_X=5");
        Play(0.04f);
        Vector3 away = Pos("FloatingText") - Pos("Main Camera");
        away.y = 0;
        // The text's forward points horizontally away from the camera, within half a degree, so
        // its face reads toward the viewer.
        Assert.Equal(0, Vector3.Angle(away, Obj("FloatingText").transform.forward), 0.5);
    }
}
