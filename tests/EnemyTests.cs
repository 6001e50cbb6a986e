/*
 * The tests check the enemy AI: each one builds a scene with OneEnemy or Level, places objects
 * with Put, and runs the game for a number of seconds with Play, sometimes with held inputs such
 * as "Horizontal=1" or "E". They then assert on component fields. Call and Field reach private
 * methods and fields by name, and Inspector.Set writes a private field. Some tests set fields by
 * hand, then call the private calculators to check their arithmetic without a frame changing the
 * inputs.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests : Game
{
    /// <summary>
    /// These accessors look the object up again on every use, so after Level reloads the scene they
    /// point at the new Enemy1 and not at the destroyed one.
    /// </summary>
    static EnemyDetector Detector => Get<EnemyDetector>("Enemy1");
    static FieldOfView Sight => Get<FieldOfView>("Enemy1");
    static NavMeshAgent Agent => Get<NavMeshAgent>("Enemy1");
    static EnemyPatroler Patroler => Get<EnemyPatroler>("Enemy1");

    [Fact]
    public void SeesThePlayerInFrontInRangeAndInClearViewAndHaltsMeanwhile()
    {
        // The enemy stands at x 20, z 30 and the player 8 units ahead on the same x, in front of
        // it along +z.
        OneEnemy(20, 30, 0);
        Put("Player", 20, 38);
        Play(0.1f);
        Assert.True(Sight.canSeePlayer && Sight.availableToShoot);
        // The reported distance is the eye-to-aim-target distance plus one: about 9 here, not the
        // bare 8 between feet.
        Assert.Equal(Vector3.Distance(Pos("Enemy1Eye"), Pos("EnemyAimTarget")) + 1, Sight.distanceToPlayer, 0.2);
        Assert.True(Agent.isStopped);
        // While it sees the player the agent is stopped, so its z must not change over the next
        // 0.2 s.
        float z = Pos("Enemy1").z;
        Play(0.2f);
        Assert.Equal(z, Pos("Enemy1").z);
        // A wall at z 34 stands between the enemy at 30 and the player at 38, cutting both sight
        // and the line of fire; moving it behind the enemy restores sight.
        Obj("Wall").transform.position = new Vector3(20, 1.5f, 34);
        Play(0.1f);
        Assert.False(Sight.canSeePlayer || Sight.availableToShoot);
        Obj("Wall").transform.position = new Vector3(0, 1.5f, -5);
        Play(0.1f);
        Assert.True(Sight.canSeePlayer);
        // At z 20 the player is behind the enemy and out of view, while the copied corpse at z 34
        // lies ahead in view.
        Put("Player", 20, 20);
        Object.Instantiate(Obj("Corpse"), new Vector3(20, 0, 34), Quaternion.identity);
        Play(0.1f);
        Assert.False(Sight.canSeePlayer);
        Assert.True(Sight.canSeeCorpse);
    }

    [Fact]
    public void LowCoverBlocksTheLineOfFire()
    {
        // The player stands 13 units ahead on the same x, and the test expects what lies between
        // at this spot to block both seeing and shooting.
        OneEnemy(6, -8, 0);
        Put("Player", 6, 5);
        Play(0.1f);
        Assert.False(Sight.canSeePlayer || Sight.availableToShoot);
    }

    [Fact]
    public void DetectionLevelFallsByBandsOfThreeUnitsAndIsFullUnderThree()
    {
        Level(enemies: true);
        // Each three units closer raises the level by one: 16 gives 1, 13 gives 2, 10 gives 3 and
        // 7 gives 4, while 4, 2 and 0.5 all give the top level of 5.
        foreach (var (distance, level) in new[] { (16f, 1), (13f, 2), (10f, 3), (7f, 4), (4f, 5), (2f, 5), (0.5f, 5) })
        {
            Sight.canSeePlayer = true;
            Sight.distanceToPlayer = distance;
            Call(Sight, "DetectionLevelCalculator");
            Assert.Equal(level, Sight.detectionLevel);
        }
        // Without sight the level is 0, even though the distance is still the last value, 0.5.
        Sight.canSeePlayer = false;
        Call(Sight, "DetectionLevelCalculator");
        Assert.Equal(0, Sight.detectionLevel);
    }

    [Fact]
    public void APlayerSeenUnderThreeUnitsAwayGetsFullAttention()
    {
        OneEnemy(20, 30, 0);
        // At 1.5 units ahead the distance is under 3, so the level is 5 and the timer has already
        // drained below 4.3 within 0.2 s.
        Put("Player", 20, 31.5f);
        Play(0.2f);
        Assert.True(Sight.canSeePlayer && Sight.distanceToPlayer < 3);
        Assert.Equal(5, Sight.detectionLevel);
        Assert.True(Detector.currentDetectionTime < 4.3f);
    }

    [Fact]
    public void SightDrainsTheTimerByLevelAbsenceRefillsItAndZeroDetectsWithTheMeterShowing()
    {
        OneEnemy(20, 30, 0);
        Put("Player", 20, 38);
        Play(0.5f);
        Assert.Equal(4, Sight.detectionLevel);
        Assert.Equal(3.2f, Detector.currentDetectionTime, 0.2);
        Assert.True(Obj("DetectionMeter").activeSelf);
        // The meter's alpha is about 255 minus 51 per second left on the timer: with 3.2 s left
        // that is about 92, checked within 15 either way. A timer of 5 gives 0, and 0 gives 255.
        Assert.InRange(((Color32)Get<UnityEngine.UI.Image>("DetectionMeter").color).a, 255 - Detector.currentDetectionTime * 51 - 15, 255 - Detector.currentDetectionTime * 51 + 15);
        float turn = Obj("DetectionMeter").transform.localEulerAngles.z;
        Assert.Equal(180, turn, 2.0);
        Put("Player", 20, 20);
        // Half a second out of sight must add about one second back to the timer, a refill of two
        // per second.
        float hidden = Detector.currentDetectionTime;
        Play(0.5f);
        Assert.Equal(hidden + 1, Detector.currentDetectionTime, 0.15);
        Put("Player", 20, 38);
        // Back in view for 1.5 s, the timer runs out, the player is detected and the meter is
        // fully opaque.
        Play(1.5f);
        Assert.True(Detector.playerDetected);
        Assert.True(Obj("DetectionMeter").activeSelf);
        Assert.Equal(255, ((Color32)Get<UnityEngine.UI.Image>("DetectionMeter").color).a);
    }

    [Fact]
    public void BeingShotDetectsAtOnceAndOutOfSightTheTimerRefillsWithoutDetecting()
    {
        OneEnemy(0, 30, 0);
        Play(0.02f);
        Detector.ShotDetection();
        Play(0.02f);
        Assert.True(Detector.playerDetected);
        // Level reloads the scene, so the rest of the test runs on a new enemy, not on the one
        // that was shot.
        Level(enemies: true);
        Play(0.02f);
        // Starting at 3 with the player out of view, half a second refills the timer to 4 without
        // setting detection.
        Detector.currentDetectionTime = 3;
        Play(0.5f);
        Assert.Equal(4, Detector.currentDetectionTime, 0.05);
        Assert.False(Detector.playerDetected);
    }

    [Fact]
    public void NoiseInsideTheSoundBubbleFallsOffWithDistanceAndDrains()
    {
        OneEnemy(0, -2, 180);
        // With the agent off, the enemy stays put, so the noise depends only on where the player
        // walks.
        Agent.enabled = false;
        Play(0.1f);
        Assert.Equal(0, Get<EnemyHearNoise>("Enemy1").noise);
        Play(0.1f, "Horizontal=1");
        float distance = Vector3.Distance(Pos("Enemy1"), Pos("Player"));
        // Noise is 8 over the distance times 0.25: at a distance of 4 that is 0.5.
        Assert.Equal(8 / distance * 0.25f, Get<EnemyHearNoise>("Enemy1").noise, 0.05);
        Assert.True(Detector.currentDetectionTime < 5);
        // A gunshot through the sound bubble must push the noise past 100 within two frames.
        Get<PlayerSoundMaker>("SoundBubble").FireGun();
        Play(0.04f);
        Assert.True(Get<EnemyHearNoise>("Enemy1").noise > 100);
    }

    [Fact]
    public void APathPatrollerAfterInvestigatingWalksOnToTheWaypointItWasHeadingFor()
    {
        OneEnemy(20, 30, 0);
        // At z 25 the player is behind the enemy, so the hand-set timer of 4.4, not sight, starts
        // the investigation checked next.
        Put("Player", 20, 25);
        Play(0.1f);
        Detector.currentDetectionTime = 4.4f;
        Play(0.02f);
        Assert.NotNull(Field(Get<EnemyInvestigator>("Enemy1"), "currentArea") as GameObject);
        Put("Player", 0, -6);
        // After 4 s the investigation area is gone and the patroller still heads for waypoint 0.
        // Each following 6 s must move it on by at least one waypoint.
        Play(4);
        Assert.Null(GameObject.Find("InvestigationArea(Clone)"));
        Assert.Equal(0, Patroler.currentTarget);
        Play(6);
        Assert.True(Patroler.currentTarget >= 1);
        Play(6);
        Assert.True(Patroler.currentTarget >= 2);
    }

    [Fact]
    public void APatrolPausedAtAWaypointWaitsUntilTheInvestigationIsCompleted()
    {
        // Starting at z 37, the enemy reaches its waypoint within 0.3 s and sits in its pause
        // there.
        OneEnemy(20, 37, 0);
        Play(0.3f);
        Assert.True(Patroler.onTarget && Patroler.currentCooldownTimer > 0);
        Put("Player", 20, 25);
        Detector.currentDetectionTime = 4.4f;
        Play(0.02f);
        Put("Player", 0, -6);
        Play(3);
        Assert.False(Get<EnemyInvestigator>("Enemy1").investigationCompleted || Patroler.enabled);
        // Three seconds into the investigation the patrol stays off, and the destination lies
        // below z 28, toward the player's last spot near z 25, not back at the waypoint.
        Assert.True(Agent.destination.z < 28);
    }

    [Fact]
    public void APathPatrollerWalksItsWaypointsInOrderAndWrapsAfterTheLast()
    {
        OneEnemy(20, 30, 0);
        Put("Player", 0, -6);
        Get<Target>("WaypointB").isSingleUse = true;
        var seen = new System.Collections.Generic.List<int> { 0 };
        // At most 1200 frames of 0.02 s, 24 s in all, recording each change of target until six
        // are seen. The expected 0, 1, 2, 3, 0, 1 shows four waypoints and a wrap back to the
        // first.
        for (int i = 0; i < 1200 && seen.Count < 6; i++)
        {
            Play(0.02f);
            if (Patroler.currentTarget != seen[^1]) seen.Add(Patroler.currentTarget);
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1 }, seen);
        // Marked single-use, WaypointB is destroyed once visited, while WaypointA, not marked,
        // remains.
        Assert.Null(GameObject.Find("WaypointB"));
        Assert.NotNull(GameObject.Find("WaypointA"));
    }

    [Fact]
    public void AnAreaPatrollerWalksToRandomWalkablePointsWithPauses()
    {
        Level(enemies: true);
        // With Enemy1 off, only Enemy2, the area patroller, acts.
        Obj("Enemy1").SetActive(false);
        Put("Player", 0, -6);
        Play(0.1f);
        var agent = Get<NavMeshAgent>("Enemy2");
        Vector3 first = agent.destination;
        // A random destination lies on the ground plane within 40 units of the origin on x and z.
        Assert.True(first.y == 0 && Mathf.Abs(first.x) <= 40 && Mathf.Abs(first.z) <= 40);
        Assert.True(agent.hasPath && agent.velocity.magnitude > 0);
        // Teleporting the enemy onto its destination twice makes it arrive without walking the
        // path.
        Obj("Enemy2").transform.position = first;
        Play(0.1f);
        Obj("Enemy2").transform.position = agent.destination;
        Play(0.1f);
        var patroler = Get<EnemyPatroler>("Enemy2");
        Assert.True(patroler.onTarget && patroler.currentCooldownTimer > 0);
        float pause = patroler.currentCooldownTimer;
        bool next = false;
        // Over 155 frames, about 3.1 s, a cooldown that rises from one frame to the next shows
        // that a new pause was set.
        for (int i = 0; i < 155; i++, next |= patroler.currentCooldownTimer > pause, pause = patroler.currentCooldownTimer) Play(0.02f);
        Assert.True(next);
    }

    [Fact]
    public void ADetectedEnemyEngagesTurnsShootsAndAlertsTheBase()
    {
        OneEnemy(20, 30, 0);
        Put("Player", 20, 38);
        Get<Cheats>("Player").OverrideLogicManager = true;
        // The cheat fixes the logic point at 3, so the engagement time checked below is 3 times 5,
        // 15.
        Get<Cheats>("Player").customLogicPoint = 3;
        Play(0.02f);
        Detector.ShotDetection();
        Play(1.1f);
        Assert.True(Get<EnemyEngegament>("Enemy1").enabled);
        Assert.Equal(Get<EnemyLogicManager>("Enemy1").logicPoint * 5, Get<EnemyEngegament>("Enemy1").engagementTime);
        Assert.False(Patroler.enabled || Get<EnemyInvestigator>("Enemy1").enabled);
        Assert.Equal(1, Get<EnemyManager>("Enemies").enemyAmount);
        Play(2.5f);
        Assert.True(Vector3.Distance(Pos("Enemy1"), Pos("Player")) <= 5.1f);
        Assert.True(Get<EnemyLookAtPlayer>("Enemy1").enabled);
        Assert.True(Get<Health>("Player").currentHealth < 100);
        Assert.True(Get<Light>("Enemy1AlertLight").intensity > 0.5f);
        Assert.False(Get<CharacterMovementScript>("Player").BaseAlerted);
        // The base is not alerted after 3.6 s of engagement, but it is after 1.5 s more.
        Play(1.5f);
        Assert.True(Get<CharacterMovementScript>("Player").BaseAlerted);
        Assert.True(Obj("Detected").activeSelf);
    }

    [Fact]
    public void AnEnemyReloadsOnceWhenEmptyAndItsRecoilStaysAtTheGun()
    {
        OneEnemy(20, 30, 0);
        Put("Player", 20, 38);
        Get<Cheats>("Player").GodMode = true;
        var shooting = Get<EnemyShooting>("Enemy1");
        (shooting.shootingRate, shooting.reloadTime) = (0.02f, 1);
        Vector3 rest = Obj("Enemy1FirePoint").transform.localPosition;
        Play(0.02f);
        Detector.ShotDetection();
        Play(2.4f);
        Assert.Equal(0, Field(shooting, "ammoInMagazine"));
        // The fire point, after recoil, stays within 0.3 of where it rested before firing.
        Assert.True(Vector3.Distance(rest, Obj("Enemy1FirePoint").transform.localPosition) < 0.3f);
        Play(1);
        Assert.True((int)Field(shooting, "ammoInMagazine") > 0);
    }

    [Fact]
    public void TheScoreAddsTheSituationsProsAndConsAndPicksEngagingOrCover()
    {
        OneEnemy(0, 30, 0);
        Play(0.1f);
        var logic = Get<EnemyLogicManager>("Enemy1");
        var manager = Get<EnemyManager>("Enemies");
        Inspector.Set(logic, "cowardness", 1f);
        Detector.playerDetected = true;
        (Sight.canSeePlayer, Sight.distanceToPlayer, manager.enemyAmount, manager.enemyMinLimit) = (true, 10, 2, 1);
        Get<EnemyCoverManager>("Enemy1").collidersFound = new Collider[1];
        logic.logicPoint = 0;
        Call(logic, "BehaviourCalculator");
        // With these inputs the score sums to 23, positive, so the enemy engages.
        Assert.Equal(7 - 2 + 4 + 3 + 6 + 5, logic.logicPoint);
        Assert.True(Get<EnemyEngegament>("Enemy1").enabled);

        Get<EnemyHealth>("Enemy1").currentHealth = 20;
        Get<Health>("Player").currentHealth = 20;
        (Sight.canSeePlayer, Sight.distanceToPlayer, manager.enemyAmount, manager.enemyMissionIsOffensive, manager.recentlyHadReinforcements) = (false, 20, 1, false, true);
        Get<EnemyCoverManager>("Enemy1").collidersFound = new Collider[11];
        Get<Cover>("Cover1").availableCover = true;
        logic.logicPoint = 0;
        Call(logic, "BehaviourCalculator");
        // Here the score sums to -18, so the enemy does not engage and takes the one free cover,
        // Cover1.
        Assert.Equal(-7 + 2 + 0 - 3 - 6 - 5 - 3 + 4, logic.logicPoint);
        Assert.False(Get<EnemyEngegament>("Enemy1").enabled);
        Assert.Equal(Obj("Enemy1"), Get<Cover>("Cover1").currentUser);
    }

    [Fact]
    public void AnEnemyTakesTheFreeCoverWhoseDistanceFromThePlayerBestFitsItsScore()
    {
        Level(enemies: true);
        Play(0.1f);
        // Cover1 is marked unavailable, and the other three are free with distance points 12, 20
        // and 30.
        var points = new[] { 5f, 12f, 20f, 30f };
        for (int i = 0; i < 4; i++)
        {
            var cover = Get<Cover>("Cover" + (i + 1));
            (cover.availableCover, cover.currentlyInUse, cover.currentUser, cover.enemyDistancePoint) = (i != 0, false, null, points[i]);
        }
        // For 18, Cover3 at 20 is nearest (2 away, against 6 for Cover2).
        Get<EnemyCoverManager>("Enemy1").MoveToCover(18);
        Assert.Equal(Obj("Enemy1"), Get<Cover>("Cover3").currentUser);
        Assert.True(Get<Cover>("Cover3").currentlyInUse);
        Assert.Equal(Pos("Cover3").x, Get<NavMeshAgent>("Enemy1").destination.x);
        // Calling again keeps the cover the enemy already holds.
        Get<EnemyCoverManager>("Enemy1").MoveToCover(18);
        Assert.Equal(Obj("Enemy1"), Get<Cover>("Cover3").currentUser);
        // For 6, Cover1 at 5 would be nearest but is unavailable and Cover3 is taken, so Cover2 at
        // 12 (6 away) wins over Cover4 at 30.
        Get<EnemyCoverManager>("Enemy2").MoveToCover(6);
        Assert.Equal(Obj("Enemy2"), Get<Cover>("Cover2").currentUser);
    }

    [Fact]
    public void EnemyShotsHurtThePlayerAndAtZeroTheDeathPanelShowsAndControlsStop()
    {
        OneEnemy(20, 30, 0);
        Put("Player", 20, 38);
        Play(0.02f);
        Detector.ShotDetection();
        Play(1);
        Assert.True(Get<Health>("Player").currentHealth <= 0);
        Assert.True(Obj("DeathPanel").activeSelf);
        Assert.False(Get<CharacterMovementScript>("Player").enabled || Get<PlayerCamera>("Main Camera").enabled);
        float z = Pos("Player").z;
        // Once dead, the player does not move even when holding forward for half a second.
        Play(0.5f, "Vertical=1");
        Assert.Equal(z, Pos("Player").z);
    }

    [Fact]
    public void AnEnemyShotHitsACrawlingPlayersCapsule()
    {
        OneEnemy(20, 30, 0);
        Put("Player", 20, 38);
        // Crouch held for 0.5 s and then released still leaves the controller at 0.6 high, and a
        // single hit on it brings health to 50.
        Play(0.5f, "Crouch");
        Play(0.1f);
        Assert.Equal(0.6f, Get<CharacterController>("Player").height);
        Get<EnemyShooting>("Enemy1").enabled = true;
        Play(0.02f);
        Assert.Equal(50, Get<Health>("Player").currentHealth);
    }

    [Fact]
    public void AnEnemyPickedUpTurnsPassiveAndStaysOff()
    {
        OneEnemy(20, 30, 0);
        Play(0.1f);
        Put("Enemy1", 20, 30);
        Put("Player", 20, 29);
        // Standing one unit away, the player presses E on the enemy, which makes it passive.
        Play(0.02f, "E");
        Assert.True(Logged("Enemy1 has become passive"));
        Play(1.5f);
        // After 1.5 s every listed behaviour must be off; each failure names the behaviour's type.
        foreach (Behaviour part in new Behaviour[] { Sight, Detector, Patroler, Get<EnemyInvestigator>("Enemy1"), Get<EnemyShooting>("Enemy1"),
            Get<EnemyLookAtPlayer>("Enemy1"), Get<EnemyEngegament>("Enemy1"), Get<EnemyHearNoise>("Enemy1"), Get<EnemyAlert>("Enemy1") })
            Assert.False(part.enabled, part.GetType().Name);
    }
}
