/*
 * Drives the scoring of a round stage through stage events and direct calls, then reads awarded
 * bonuses back from the console log and achievements from PlayerPrefs. The constructor raises
 * IntroFinished, so each test starts with a round in progress. Enter raises the obstacle-entered
 * event, while Finish calls the score component directly with a null second argument. Scored
 * collects every "(id): points" pair logged since its last call and then clears the log, so each
 * assertion sees only the awards made since the one before.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ScoringTests : Play
{
    readonly Scenes.Stage st;

    public ScoringTests()
    {
        st = Scenes.Round();
        Frames(1);
        st.Raise(EStageEvent.IntroFinished, st.Machine);
    }

    void Enter(ObstacleData obstacle)
    {
        st.Raise(EStageEvent.CharacterObstacleEntered, obstacle);
    }

    void Finish(ObstacleData obstacle)
    {
        st.Scores.OnObstacleFinished(obstacle, null);
    }

    /// <summary>
    /// The ids scored since the last call, with their points.
    /// </summary>
    string Scored()
    {
        // A logged "(winner): 200" becomes "winner=200"; pairs keep their log order and are joined
        // by spaces, and an empty log gives "".
        string scored = string.Join(" ", Regex.Matches(Log.ToString(), @"\((\w+)\): (\d+)").Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value));
        // Clearing the writer's StringBuilder empties Log in place, so the Play base class keeps
        // the same writer on the console.
        Log.GetStringBuilder().Clear();
        return scored;
    }

    [Fact]
    public void ProgressAndAirtimeScoresAreTheStatedValues()
    {
        // The component sits on a bare GameObject, so these values come from the component alone
        // and not from the stage.
        LevelScoreValue values = new GameObject("Values", typeof(LevelScoreValue)).GetComponent<LevelScoreValue>();
        Assert.Equal(new[] { 0, 20, 75 }, new[] { values.GetProgressScore(5f), values.GetProgressScore(23f), values.GetProgressScore(62f) });
        Assert.Equal(new[] { 0, 25, 40 }, new[] { values.GetAirtimeScore(0.9f), values.GetAirtimeScore(1.55f), values.GetAirtimeScore(2.55f) });
    }

    [Fact]
    public void ACleanRoundScoresEveryBonus()
    {
        Enter(st.Sweeper);
        // The player is moved to x 23 and then run for 50 frames, one second at 0.02 s, before the
        // obstacle and the race finish.
        st.Player.transform.position = new Vector3(23f, 0f, 0f);
        Frames(50);
        Finish(st.Sweeper);
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Equal("perfect_obstacle=10 survivor=20 round_clear=100 first_time=50 winner=200 dry_run=150 perfect_run=300", Scored());
        // 10 + 20 + 100 + 50 + 200 + 150 + 300 sums to the 830 awarded above.
        Assert.Equal(830, st.Machine.m_roundScore);
        Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { Achievement("clean_sweep"), Achievement("perfect_show"), Achievement("dry_run"), Achievement("jump") });
        Assert.True(st.Scores.DiveFinish);
    }

    [Fact]
    public void RaceFinishIsSkippedInTutorialsAndOnKnockoutCoursesAfterAWipeout()
    {
        // In a tutorial the race finish awards nothing at all.
        st.Game.IsTutorial = true;
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Equal("", Scored());
        st.Game.IsTutorial = false;
        // A knockout course still awards round_clear until the character has wiped out.
        Host.Set(st.Machine.CourseDescriptor, new { m_courseType = ECourseType.Knockout });
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Contains("round_clear", Scored());
        st.Machine.m_hasCharacterWipedout = true;
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Equal("", Scored());
    }

    [Fact]
    public void RaceFinishBonusesFollowTimesHitsAndWipeouts()
    {
        // Marking the level as played removes first_time, and the hit taken after 0.2 s removes
        // perfect_run and survivor; best_time now appears.
        st.Game.CurrentLevel.m_isPlayed = true;
        Frames(10);
        st.Scores.TakenHit();
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Equal("round_clear=100 best_time=75 winner=200 dry_run=150", Scored());

        // A contestant time of 0.1 s, a wipeout and a 40-second frame leave only round_clear:
        // best_time, winner and dry_run all drop, and the dry_run achievement stays at 0.
        st.Game.CurrentShow.m_rounds[0].m_contestants[0].RoundTime = 0.1f;
        st.Scores.Wipeout(0);
        Frames(1, 40f);
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Equal("round_clear=100", Scored());
        Assert.Equal(0, Achievement("dry_run"));

        // Raising IntroFinished again restarts the round; with no current show there is no winner
        // bonus, while best_time and dry_run return after a 25-second frame on the ground.
        st.Raise(EStageEvent.IntroFinished, st.Machine);
        st.Game.CurrentShow = null;
        st.Game.CurrentLevel.m_type = ERoundType.Knockout;
        st.Player.GetComponent<PlatformCharacter>().onGround = true;
        Frames(1, 25f);
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        Assert.Equal("round_clear=100 best_time=75 dry_run=150", Scored());
        // Achievement values are counters: jump reaches 2 because it was already earned once in
        // this test.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { Achievement("dry_run"), Achievement("perfect_show"), Achievement("jump") });
    }

    [Fact]
    public void ObstacleFinishAwardsGrowWithTheStreakAndSkipOtherObstacles()
    {
        Enter(st.Sweeper);
        // Finishing an obstacle other than the entered one leaves the 0.5 penalty as it is, while
        // finishing the entered sweeper restores it to 1.
        st.Machine.m_scorePenalty = 0.5f;
        Finish(st.BigBalls);
        Assert.Equal(0.5f, st.Machine.m_scorePenalty);
        Finish(st.Sweeper);
        Assert.Equal(1f, st.Machine.m_scorePenalty);
        Enter(st.BigBalls);
        st.Scores.Motivated();
        Collider[] balls = { new GameObject("Ball1", typeof(Collider)).GetComponent<Collider>(), new GameObject("Ball2", typeof(Collider)).GetComponent<Collider>() };
        st.Scores.UpdateBallBounce(balls[0]);
        st.Scores.UpdateBallBounce(balls[0]);
        st.Scores.UpdateBallBounce(balls[1]);
        Finish(st.BigBalls);
        // The second perfect obstacle in a row is worth 20, twice the first; bouncing on two
        // separate balls counts as a skip for big_balls.
        Assert.Equal("perfect_obstacle=10 perfect_obstacle=20 big_balls=50", Scored());
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Achievement("clean_sweep"), Achievement("motivation"), Achievement("skip_balls") });

        // On a knockout level the hit on the sweeper removes its perfect award, and motivation
        // stays at 1 rather than counting up.
        st.Game.CurrentLevel.m_type = ERoundType.Knockout;
        Enter(st.Sweeper);
        st.Scores.TakenHit();
        Finish(st.Sweeper);
        Enter(st.BigBalls);
        st.Scores.Motivated();
        st.Scores.Skipped();
        Finish(st.BigBalls);
        Assert.Equal("big_balls=50", Scored());
        Assert.Equal(new[] { 1, 1 }, new[] { Achievement("clean_sweep"), Achievement("motivation") });
    }

    [Fact]
    public void WipeoutsEndTheStreakAndDriveTheirAchievements()
    {
        Enter(st.Sweeper);
        // Two wipeouts on one obstacle followed by a third on the next end the streak, so nothing
        // is scored; the achievements count 1, 2 and 3.
        st.Scores.Wipeout(st.Machine.ObstacleIndex);
        st.Scores.Wipeout(st.Machine.ObstacleIndex);
        Finish(st.Sweeper);
        Enter(st.BigBalls);
        st.Scores.Wipeout(st.Machine.ObstacleIndex);
        Finish(st.BigBalls);
        Assert.Equal("", Scored());
        Assert.True(st.Game.HasWipedOutThisShow);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { Achievement("wipe_twice"), Achievement("early_wipe"), Achievement("just_dripping") });

        GameObject catapult = new GameObject("Catapult");
        // The catapult obstacle is built at runtime under its own object; a wipeout there still
        // yields perfect_obstacle=10.
        Enter(Scenes.Add<ObstacleData>(Scenes.Obj("Entry", catapult), new { m_obstacleName = "Catapult" }));
        st.Scores.Wipeout(st.Machine.ObstacleIndex);
        Finish(catapult.GetComponentInChildren<ObstacleData>());
        Assert.Equal("perfect_obstacle=10", Scored());
    }

    [Fact]
    public void GymtasticCountsFiveBouncesUntilReset()
    {
        Collider ball = new GameObject("Ball", typeof(Collider)).GetComponent<Collider>();
        // Six bounces on one ball award gymtastic once; after the reset five more raise it to 2,
        // so five bounces are enough.
        for (int i = 0; i < 6; ++i)
        {
            st.Scores.UpdateBallBounce(ball);
        }
        Assert.Equal(1, Achievement("gymtastic"));
        st.Scores.ResetBounceCount();
        for (int i = 0; i < 5; ++i)
        {
            st.Scores.UpdateBallBounce(ball);
        }
        Assert.Equal(2, Achievement("gymtastic"));
    }
}
