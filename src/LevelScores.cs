/*
 * Scores a round and drives achievements from stage events and from calls made by gameplay code.
 * LevelScoreValue holds the tunable points and turns distance and air time into scores.
 * LevelScores, a singleton set in Start, subscribes to stage events. Entering a new obstacle
 * resets per-obstacle flags, finishing it awards clean-clear and Big Balls bonuses, and the race
 * finish awards round bonuses. Wipeout, TakenHit, UpdateBallBounce, Motivated and Skipped set the
 * shared flags these awards read, so they take effect only if called before the matching finish
 * events.
 */
using System;
using UnityEngine;

public class LevelScoreValue : MonoBehaviour
{
	[System.Serializable]
	public class LevelPoints
	{
    	public string name;
    	public string id;
    	public int points;
	}
	
	public LevelPoints perfectObstacleClear;
	public LevelPoints bigBallsBonus;
	public LevelPoints roundClear;
	public LevelPoints firstTime;
	public LevelPoints bestTime;
	public LevelPoints winner;
	public LevelPoints dryRun;
	public LevelPoints perfectRun;
	
	public int spinScore = 5;
	public int reversalScore = 5;
	public float survivorMinimumDist = 5;
	public float survivorDistIncrement = 5;
	public int survivorScore = 5;
	public float survivorDistForScore2 = 50;
	public int survivorScore2 = 10;
	public float airTimeMinimum = 1;
	public float airTimeScoreDoubleTime = 2;
	public int airTimeBaseScore = 20;
	public float airTimePerScoreIncrement = 0.1f;
	public int impactScore = 5;
	public int facePlantScore = 10;
	public int headbangerScore = 5;
	public int splatScore = 10;
	public int gutbusterScore = 5;
	public int rearendScore = 5;
	public int splitsScore = 10;
	public int swandiveScore = 20;
	public int feetFirstScore = 10;
	public int bellyFlopScore = 10;
	public int backbreakerScore = 5;
	public int cannonballScore = 10;
	public int starfishScore = 10;

	public int GetProgressScore(float p)
	{
		if(p <= survivorMinimumDist)
			return 0;
		// Distance beyond the minimum is counted in rounded-up steps. Below survivorDistForScore2
		// each step earns survivorScore; past that mark, steps up to it keep that rate and the
		// rest earn survivorScore2. With defaults, 23 gives ceil(18/5)=4 steps, worth 20 points;
		// 62 gives 12 steps, worth 9*5 + 3*10 = 75.
		int width = Mathf.CeilToInt((p-survivorMinimumDist)/survivorDistIncrement);
		if(p < survivorDistForScore2)
		{
			return width*survivorScore;
		}
		else
		{
			int width1 = Mathf.CeilToInt((survivorDistForScore2-survivorMinimumDist)/survivorDistIncrement);
			return width1*survivorScore + (width-width1)*survivorScore2;	
		}
	}
	
	public int GetAirtimeScore(float duration)
	{
		int score = 0;
		if(duration >= airTimeMinimum)
		{
			// Air time between the minimum and the doubling time earns one point per increment
			// above the base, and each increment beyond the doubling time earns 2. With defaults,
			// 1.55 s scores 20 + 5 = 25, and 2.55 s scores 20 + 10 + 2*5 = 40.
			float t = Mathf.Clamp(duration-airTimeMinimum,0,airTimeScoreDoubleTime-airTimeMinimum);
			score = airTimeBaseScore + Mathf.FloorToInt(t/airTimePerScoreIncrement);
			if(airTimeScoreDoubleTime > 0 && duration > airTimeScoreDoubleTime)
			{
				score += 2*Mathf.FloorToInt((duration-airTimeScoreDoubleTime)/airTimePerScoreIncrement);
			}
		}
		return score;
	} 
}

public class LevelScores : MonoBehaviour    
{
    
    private static LevelScores s_instance;
    private LevelScoreValue m_scores;
    /// <summary>
    /// Streak of obstacles cleared without a wipeout, reset by Wipeout; it multiplies the
    /// perfect-clear points.
    /// </summary>
    private int m_cleanCleared = 0;
    private bool m_oneShotBigballs = true;
    private bool m_hasBeenHitObstacle = false;
    private bool m_hasBeenHitRound = false;
    private bool m_hasWipedOutObstacle = false;
    private bool m_hasWipedOutRound = false;
    private int m_lastObstacleWipedout = -1;
    private bool m_isMotivated = false;
    private bool m_wasSkipped = false;
    /// <summary>
    /// Last ball bounced on, so repeated bounces on the same ball count once in m_bounceCount.
    /// </summary>
    private Collider m_bouncedBall = null;
    private int m_bounceCount = 0;
	private bool m_diveFinish = false;
	
	private string m_currentObstacle;
	private string m_noHitAchieve = string.Empty;
	
	private int m_gymtastic=0; //count for achievement. number of times the player bounces on a ball.

	public static LevelScores Instance
	{
		get	{ return s_instance; }
	}       
    
    public void Start()    
    {
        s_instance = this;
        StageEventManager.Instance.onStageEvent += HandleStageEvent;
		m_scores = GameManager.Instance.GetComponent<LevelScoreValue>();
    }
    
    public void Wipeout(int obstacleIndex)   
    {
       // A Catapult wipeout leaves the clean streak and the wipeout and hit flags untouched.
       if(!ObstacleIs("Catapult"))
       {
           m_cleanCleared = 0;
           m_hasWipedOutRound = true;
           m_hasWipedOutObstacle = true;
           if(ObstacleIs("Big Balls"))
           {
               m_oneShotBigballs = false;
           }       
           m_hasBeenHitObstacle = false;
           GameManager.Instance.HasWipedOutThisShow = true;
       }
       
       // Wiping out on the same obstacle index as the previous wipeout advances wipe_twice.
       if(m_lastObstacleWipedout == obstacleIndex)
       {
           AchievementManager.Instance.UpdateProgress("wipe_twice", 1);
       }
       
       m_lastObstacleWipedout = obstacleIndex;
       
       if(m_lastObstacleWipedout == 0 && GameManager.Instance.CurrentLevel.m_type != ERoundType.Knockout)
       {
       	AchievementManager.Instance.UpdateProgress("early_wipe", 1);
       }
       
       AchievementManager.Instance.UpdateProgress("just_dripping", 1);
       
       // Per-obstacle Big Balls tracking is reset, so a later clear starts fresh.
       m_isMotivated = false;
       m_wasSkipped = false;
       m_bouncedBall = null;
       m_bounceCount = 0;
    }
    
	public void TakenHit()
	{
		m_hasBeenHitObstacle = true;   
		m_hasBeenHitRound = true;  
	}
	
	public void OnObstacleFinished(MonoBehaviour sender, StageEvent stageEvent)
	{
		// Finish events from obstacles other than the one last entered are ignored.
		if(sender.transform.parent.name == m_currentObstacle)
		{
			StageStateMachine.Instance.m_scorePenalty = 1.0f;
			EndNoHitAchievement(!m_hasBeenHitObstacle);
			
			if(ObstacleIs("Gyroscope") && !m_hasWipedOutObstacle)
			{
				AchievementManager.Instance.UpdateProgress("too_easy", 1);
			}
			
			if(!m_hasWipedOutObstacle)
			{
			    ++m_cleanCleared;    
			    GameManager gm = GameManager.Instance;     
			    if(gm.CurrentLevel.m_type != ERoundType.Knockout)
				{
					// Points grow with the streak; e.g. 10 points with a streak of 3 awards 30.
					// Knockout rounds skip the award but still extend the streak.
					int points = m_scores.perfectObstacleClear.points * m_cleanCleared;
					StageStateMachine.Instance.Score(m_scores.perfectObstacleClear.id,m_scores.perfectObstacleClear.name,points);
				}
			}
	
		    // This test uses the stored obstacle object name, while ObstacleIs reads the
		    // ObstacleData name of the state machine's current obstacle.
		    if(m_currentObstacle.IndexOf("Big Balls") >= 0)
		    {
		        if(m_oneShotBigballs)
		        {
		        	StageStateMachine.Instance.Score(m_scores.bigBallsBonus.id,m_scores.bigBallsBonus.name,m_scores.bigBallsBonus.points);
		        }
	        
		        if(m_isMotivated && !m_wasSkipped)
		        {        
		            AchievementManager.Instance.UpdateProgress("motivation", 1);
		        }
	        
	        	// Requires exactly two distinct balls bounced on since the last wipeout.
	        	if(m_bounceCount == 2)
	        	{
	        		AchievementManager.Instance.UpdateProgress("skip_balls", 1);
	        	}    
	        }
		}		
	}

   void HandleStageEvent(MonoBehaviour sender, StageEvent stageEvent)
   {
		if(stageEvent.Type == EStageEvent.IntroFinished)
		{
			// Only the round wipeout flag is cleared here; m_hasBeenHitRound is left as it is.
			m_hasWipedOutRound = false;
		}
        else if(stageEvent.Type == EStageEvent.CharacterObstacleEntered)
        {
		    // Re-entering the same obstacle keeps its flags, and only a change of obstacle resets
		    // them.
		    if(sender.transform.parent.name != m_currentObstacle)
		    {
		        // we got on a new obstacle, so we reset some stuff      
		        m_hasWipedOutObstacle = false;
		        m_hasBeenHitObstacle = false;
		        m_wasSkipped = false;
		        m_isMotivated = false;
		    
		        GameObject obj = sender.transform.parent.gameObject;
		        m_currentObstacle = obj.name;
		        if(ObstacleIs("Wipeout Lanes"))
		        {
		        	// Starts no-hit tracking, which EndNoHitAchievement grants at the finish if no
		        	// hit was taken on the obstacle.
		        	StartNoHitAchievement("pinball_wizard");
		        }    
		        else if(ObstacleIs("Sweeper Run_2QT") || ObstacleIs("Sweeper Run_3QT"))
		        {
		        	StartNoHitAchievement("clean_sweep");
		        }     	
		    }			
		}
        else if(stageEvent.Type == EStageEvent.CharacterRaceFinished)
        {
			// Because && binds tighter than ||, this returns for any tutorial and for knockout
			// courses where the character has wiped out.
			if(GameManager.Instance.IsTutorial || StageStateMachine.Instance.CourseDescriptor.CourseType == ECourseType.Knockout && StageStateMachine.Instance.m_hasCharacterWipedout)
				return;

            MainHUD hud = StageStateMachine.Instance.HUD.GetComponent<MainHUD>();

            //Score the progress chunk.
            StageStateMachine.Instance.Character.GetComponent<TimingScores>().FinishProgressScore();

            LevelData level = GameManager.Instance.CurrentLevel;
            ShowData show = GameManager.Instance.CurrentShow;
        	StageStateMachine.Instance.Score(m_scores.roundClear.id,m_scores.roundClear.name,m_scores.roundClear.points);

            float raceTime = hud.RaceTime;

            // First-time and best-time bonuses exclude each other, since best time needs a
            // previous play and a race time below the stored best.
            if(!level.m_isPlayed)
            {
	            StageStateMachine.Instance.Score(m_scores.firstTime.id,m_scores.firstTime.name,m_scores.firstTime.points);
            }

            if(level.m_isPlayed && raceTime < level.BestTime)
            {
	           	StageStateMachine.Instance.Score(m_scores.bestTime.id,m_scores.bestTime.name,m_scores.bestTime.points);
            }

			if(show != null)
			{
				bool dummy = true;
				// Only a first-place rank earns the winner bonus.
				int rank = show.GetPlayerRankForRound(raceTime,level.m_type, ref dummy);
				if(rank == 1)
				{
		           	StageStateMachine.Instance.Score(m_scores.winner.id,m_scores.winner.name,m_scores.winner.points);					
				}
				
			}
			
            // A perfect run needs both no wipeout and no hit in the round; the dry_run achievement
            // does not count in WipeoutZone rounds.
            if(!m_hasWipedOutRound)
            {
	           	StageStateMachine.Instance.Score(m_scores.dryRun.id,m_scores.dryRun.name,m_scores.dryRun.points);
		        if(!m_hasBeenHitRound)
		        {
	            		StageStateMachine.Instance.Score(m_scores.perfectRun.id,m_scores.perfectRun.name,m_scores.perfectRun.points);
				}
		        
	            if(level.m_type != ERoundType.WipeoutZone)
	            {
	                AchievementManager.Instance.UpdateProgress("dry_run", 1);
	            }
            }
            
            PlayerController playerController = StageStateMachine.Instance.Character.GetComponent<PlayerController>();
            
            if(level.m_type == ERoundType.WipeoutZone && show != null)
            {
                
                if(!GameManager.Instance.HasWipedOutThisShow)
                {
                    AchievementManager.Instance.UpdateProgress("perfect_show", 1);
                }
                
                // Finishing in a dive start state sets DiveFinish, which stays true once set.
                if(playerController.CurrentState == PlayerBehaviour.eDiveJogStart || playerController.CurrentState == PlayerBehaviour.eDiveJumpStart)
                {
                    m_diveFinish = true;
                }
            }
            
            float jumpDuration = 20f;
            
            // Advances jump when the character's time on ground is below 20.
            if(playerController.GetComponent<PlatformCharacter>().TimeOnGround < jumpDuration)
            {
                AchievementManager.Instance.UpdateProgress("jump", 1);
            }
        }        
   }
    
   private bool ObstacleIs(string name)
   {
        if(StageStateMachine.Instance.CurrentObstacle != null)
        {
            var data = StageStateMachine.Instance.CurrentObstacle.GetComponentInChildren<ObstacleData>();
            // Matches a substring of the obstacle's name; this returns false when there is no
            // current obstacle.
            return data.ObstacleName.IndexOf(name) >= 0;
        }
        
        return false;
   }
   
	private void StartNoHitAchievement(string id)
	{
		m_noHitAchieve = id;
	}
	
	private void EndNoHitAchievement(bool completed)
	{
		if(completed && !string.IsNullOrEmpty(m_noHitAchieve))
		{
			AchievementManager.Instance.UpdateProgress(m_noHitAchieve, 1);
		}
			
		// Tracking ends here whether or not the achievement was granted.
		m_noHitAchieve = string.Empty;
	}

   public void UpdateBallBounce(Collider ballCollider)
   {
       // Only a change of ball counts as a new bounce.
       if(m_bouncedBall != ballCollider)
       {
           m_bouncedBall = ballCollider;
           ++m_bounceCount;
       }
       
       // Fires only when the counter reaches exactly 5, so further bounces before ResetBounceCount
       // do not fire it again.
       if(++m_gymtastic == 5)
       	AchievementManager.Instance.UpdateProgress("gymtastic", 1);
   }

   public void ResetBounceCount()
   {
   	m_gymtastic = 0;
   }
   
   public void Motivated()
   {
       m_isMotivated = true;
   }
   
   public void Skipped()
   {
       m_wasSkipped = true;
   }
   
   public bool DiveFinish
   {
   	get{ return m_diveFinish;}
   }
}
