/*
 * Runs one team of five Players: each frame while the game is ONGAME it picks which player chases
 * the ball, receives a pass or tries a steal. Match events such as kickoff, throw-in, corner kick,
 * steal, pass and restart move players and switch the team between offence and defence. Its
 * methods share mainPlayer, nextMainPlayer, OnOffence and lastSteelerChangeTime, and they read and
 * set the GameManage flags IsBallFree, OnWait, OnPointReceive and ReceivePoint. The players must
 * be set up and SetTeamInfo run before aicStart, which picks the first mainPlayer and the goal;
 * KickOff follows.
 */
using UnityEngine;
using System.Linq;

public class AIController : MonoBehaviour
{
    /// <summary>
    /// Found by object name in Awake; its state, OnWait and IsBallFree flags gate everything Update
    /// does.
    /// </summary>
    public GameManage gameManager;
    /// <summary>
    /// Iterated without null checks; MemberID 4 is handled as the goalkeeper everywhere (left out
    /// of chaser choice and cast to PlayerGK in SetMyGoalKick).
    /// </summary>
    protected Player[] players = new Player[5];
    public int teamId;
    public Player mainPlayer;
    /// <summary>
    /// Set to the pass target or to the player nearest a restart fall point; the pass callback
    /// promotes it to mainPlayer.
    /// </summary>
    public Player nextMainPlayer;
    public Player LineReceiver;
    public bool OnOffence;
    /// <summary>
    /// A sign, 1 or -1, multiplied into initial positions and the kickoff ball z; ReCort replaces
    /// it.
    /// </summary>
    protected int fieldDirectionTeam = 1;
    /// <summary>
    /// GoalF when mainPlayer.fieldDirection is 1, otherwise GoalB; recomputed in aicStart and
    /// ReCort.
    /// </summary>
    protected Goal aimGoal;
    public Ball ball;
    public PlayerGK OtherGK;
    public GameObject pointer;
    public GameObject cursor;
    public bool IsBound;
    /// <summary>
    /// Time.time of the last chaser switch; goToBall and setSteelDefender skip new switches for one
    /// second after it.
    /// </summary>
    private float lastSteelerChangeTime;
    //キック時に停止させる待機時間
    public float kickWaitTime;
    //スチール判定時に敵とのタイミングをずらすために使用
    private bool OnKickOff;

    //レベル差による補正
    public float stageRatio;

    protected  virtual void Awake ()
    {
        gameManager = GameObject.Find("MainGameManager").GetComponent<GameManage>();
        ball =  GameObject.Find("Ball").GetComponent<Ball>();
        pointer.SetActive(false);
        // Stage id divided by 50, e.g. stage 25 gives 0.5.
        stageRatio = DB.instance.SelectedStageId / 50f;
    }

    /// <summary>
    /// Team 0 loads master data per player number, while any other team id gives every player the
    /// same enemy record for that team; plStart runs after all setters for each player.
    /// </summary>
    public void SetTeamInfo(int tid)
    {
        this.teamId = tid;
        foreach (Player pl in players)
        {
            pl.SetDirection(fieldDirectionTeam);
            pl.SetPosition(DB.instance.GetInitPosition(this.teamId, pl.MemberID) * fieldDirectionTeam);
            pl.SetTeam(DB.instance.GetTeamInfo(this.teamId));
            if (this.teamId == 0)
            {
                pl.SetParamaters(DB.instance.GetPlayerMasterInfo(pl.number));
            }
            else
            { 
                pl.SetParamaters(DB.instance.GetEnemyMasterInfo(this.teamId));
            }
            pl.plStart();

        }
    }

    public virtual void aicStart()
    {
        // The nearest player to the ball, goalkeeper included, becomes the first mainPlayer, and
        // its direction picks the goal.
        mainPlayer = players.OrderBy(p => p.DistanceBall).First();
        if (mainPlayer.fieldDirection == 1)
        {
            aimGoal = GameObject.Find("GoalF").GetComponent<Goal>();
        }
        else 
        {
            aimGoal = GameObject.Find("GoalB").GetComponent<Goal>();
        }

        if (mainPlayer.IsEnemy)
        {
            // SingleOrDefault gives null when no goalkeeper matches and throws when more than one
            // does.
            OtherGK = FindObjectsOfType<PlayerGK>().Where(p => !p.IsEnemy).SingleOrDefault();
        }
        else
        {
            OtherGK = FindObjectsOfType<PlayerGK>().Where(p => p.IsEnemy).SingleOrDefault();
        }
        
        SetKickOffPosition();
    }

    protected virtual void Update()
    {
        // Both checks below are independent: a held ball with no wait runs steal and goalkeeper
        // logic, a free ball runs chasing.
        if (this.gameManager.state != GameManage.State.ONGAME){ return; }

        if(!gameManager.OnWait && !gameManager.IsBallFree)
        {
            checkSteelDefender();
        }
        if (gameManager.IsBallFree)
        {
            goToBall();
        }
    }

    /// <summary>
    /// Re-applies side d to every player and its initial position, then recomputes aimGoal;
    /// mainPlayer must already be set.
    /// </summary>
    public void ReCort(int d)
    {
        this.fieldDirectionTeam = d;
        foreach (Player pl in players)
        {
            pl.SetDirection(this.fieldDirectionTeam);
            pl.SetPosition(DB.instance.GetInitPosition(this.teamId, pl.MemberID) * fieldDirectionTeam);
        }
        if (mainPlayer.fieldDirection == 1)
        {
            aimGoal = GameObject.Find("GoalF").GetComponent<Goal>();
        }
        else
        {
            aimGoal = GameObject.Find("GoalB").GetComponent<Goal>();
        }
    }

    public void SetKickOffPosition()
    {
        if (OnOffence)
        {
            // Only the attacking team places the ball, 1.5 units from centre on z, with the sign
            // flipped by fieldDirectionTeam.
            ball.SetHorizontalPosition(new Vector3(0, 0.15f, -1.5f * fieldDirectionTeam));
        }
        foreach (Player pl in players)
        {
            // Members 0 and 1 of the attacking team take the centre spots; all others go back to
            // their initial positions.
            if (this.OnOffence && pl.MemberID == 0)
            {
                pl.SetKickOffCenter(0);
            }
            else if (this.OnOffence && pl.MemberID == 1)
            {
                pl.SetKickOffCenter(1);
            }
            else
            {
                pl.RunOrSetToInit(false);
            }
        }
    }
    
    public void KickOff()
    {
        if (OnOffence) 
        {
            // The offence side starts attacking and passes to member 0 at once; the defence side
            // sets OnKickOff so its first switchSteelDefender keeps the current chaser unless it
            // is the goalkeeper.
            switchOffence();
            Player receiver = players.Where(p => p.MemberID == 0).SingleOrDefault();
            pass(receiver);
            receiver.Receive();
            pointer.SetActive(true);
        }
        else
        {
            OnKickOff = true;
            switchDefence();
        }
        gameManager.gameUI.SetButtons(true);
    }

    public void SetDefault()
    {
        foreach (Player pl in players)
        {
            // A dribbler releases the ball forward before its status is reset, so no player keeps
            // the ball in DEFAULT.
            if(pl.playerStatus.status == PlayerStatus.Status.DRIBBLE)
            {
                pl.disengageBall(Vector3.forward);
            }
            pl.playerStatus.status = PlayerStatus.Status.DEFAULT;
        }
    }

    public virtual void SetThrowIn(Vector3 pos)
    {
        // Field players sorted by distance to the throw point; the branches below index up to [2],
        // so the receiving side needs at least three.
        Player[] orderedPls = players.Where(p => p.MemberID != 4)
                 .OrderBy(p => Vector3.Distance(p.transform.position, pos)).ToArray();
        if(OnOffence)
        {
            // OnOffence flips: the team that had the ball defends the throw.
            OnOffence = false;
            if (pos.z > 0)
            {
                // The nearest defender stands 8 units from the line toward midfield, and the look
                // point moves 3 units in; e.g. pos z 30 puts it at z 22 and the look point at z
                // 27.
                orderedPls[0].transform.position = new Vector3(pos.x, pos.y, pos.z - 8);
                pos = new Vector3(pos.x, pos.y, pos.z - 3);
            }
            else
            {
                orderedPls[0].transform.position = new Vector3(pos.x, pos.y, pos.z + 8);
                pos = new Vector3(pos.x, pos.y, pos.z + 3);
                
            }
            Vector3 position1 = orderedPls[1].transform.position - pos;
            // The second defender keeps its direction from the look point but is pushed to exactly
            // 5 units from it.
            orderedPls[1].transform.position = pos + position1.normalized * 5.0f;
        }
        else
        {
            OnOffence = true;
            mainPlayer = orderedPls[0];
            // The nearest player becomes thrower at pos; the look point then moves 1 unit inward
            // and two team-mates are pushed to 8 and 12 units from it.
            mainPlayer.SetThrower(pos);
            if (pos.z > 0)
            {
                pos = new Vector3(pos.x, pos.y, pos.z - 1);
            }
            else
            {
                pos = new Vector3(pos.x, pos.y, pos.z + 1);

            }
            Vector3 position1 = orderedPls[1].transform.position - pos;
            orderedPls[1].transform.position = pos + position1.normalized * 8.0f;
            Vector3 position2 = orderedPls[2].transform.position - pos;
            orderedPls[2].transform.position = pos + position2.normalized * 12.0f;
        }
        foreach (Player pl in players)
        {
            //スローイン時にスローに向かって囲まれる形で配置を行う
            pl.transform.LookAt(pos);
        }
    }

    public void RestartThrowin()
    {
        foreach (Player pl in players)
        {
            // The thrower keeps THROW on offence; defenders all run to defence.
            if (OnOffence && pl.playerStatus.status != PlayerStatus.Status.THROW)
            {
                pl.RunToOffence(false);
            }
            else if(!OnOffence)
            {
                pl.RunToDefence();
            }
        }
        gameManager.OnPointReceive = true;
        // The receive point is nextMainPlayer's position, so nextMainPlayer must be assigned
        // before this runs.
        gameManager.ReceivePoint = nextMainPlayer.transform.position;
        gameManager.timer.Restart();
    }

    /// <summary>
    /// Equals !((ball x &gt; 0) ^ (fieldDirectionTeam &gt; 0) ^ OnOffence); e.g. ball x 5,
    /// direction 1, defending gives true, and x exactly 0 counts as the non-positive side.
    /// </summary>
    public bool IsCorner()
    {
        bool isCorner = false;
        if (ball.transform.position.x > 0)
        {
            if (fieldDirectionTeam > 0)
            {
                if (OnOffence)
                {
                    isCorner = false;
                }
                else
                {
                    isCorner = true;
                }
            }
            else
            {
                if (OnOffence)
                {
                    isCorner = true;
                }
                else
                {
                    isCorner = false;
                }
            }

        }
        else
        {
            if (fieldDirectionTeam > 0)
            {
                if (OnOffence)
                {
                    isCorner = true;
                }
                else
                {
                    isCorner = false;
                }
            }
            else
            {
                if (OnOffence)
                {
                    isCorner = false;
                }
                else
                {
                    isCorner = true;
                }
            }
        }
        return isCorner;

    }
    public virtual void SetCornerKick(Vector3 point, Vector3 multiply)
    {
        ball.Stop(point);
        Debug.Log("ballPoint: " + point);
        Vector3 cornerPosition = Vector3.zero;
        if (OnOffence)
        {
            // OnOffence flips before positions are read, so GetCornerPosition gets the team's new
            // role.
            OnOffence = false;
        }
        else
        {
            OnOffence = true;

        }
        foreach (Player pl in players)
        {
            cornerPosition = DB.instance.GetCornerPosition(OnOffence, pl.MemberID);
            // The stored corner position is scaled per axis, e.g. multiply (-1,1,1) mirrors it in
            // x.
            pl.transform.position = new Vector3(cornerPosition.x * multiply.x, cornerPosition.y * multiply.y, cornerPosition.z * multiply.z);
            pl.transform.LookAt(point);
            // On the new attacking side member 0 becomes mainPlayer and takes the kick.
            if (OnOffence && pl.MemberID == 0)
            {
                mainPlayer = pl;
                mainPlayer.SetCornerKicker();
            }
        }
    }

    //チーム毎によって異なるスライディングを行う
    public virtual void Sliding()
    {
        // Only the defending side's mainPlayer slides.
        if (OnOffence)
        {
            return;
        }
        else
        {
            mainPlayer.Sliding();
        }
    }

    //奪取成功
    public virtual void Steel()
    {
        // A team that had the ball loses it and defends; otherwise it attacks. Both end with the
        // ball held and point-receive off.
        this.nextMainPlayer = null;
        if (OnOffence)
        {
            mainPlayer.LostBall();
            switchDefence();
        }
        else
        {
            switchOffence();
        }
        gameManager.gameUI.SetButtons(true);
        gameManager.IsBallFree = false;
        gameManager.OnPointReceive = false;
    }

    /*パス成功*/
    public void SuccessPass(Player pl)
    {
        //行き先に受け渡されるので、次にメインキャラクターになるpl
        if (OnOffence)
        {
            // Only the attacking side adopts pl; a defending side counts the pass with its current
            // mainPlayer's IsEnemy.
            mainPlayer = pl;
        }

        if (mainPlayer.IsEnemy == false)
        {
            gameManager.cntPassAlly++;
        }
        else
        {
            gameManager.cntPassEnemy++;
        }
        //パス失敗した敵を開放
        foreach (Player p in players)
        {
            // Other players still waiting in RECEIVE go back to OFFENCE.
            if (p.playerStatus.status == PlayerStatus.Status.RECEIVE && p != mainPlayer)
            {
                p.playerStatus.status = PlayerStatus.Status.OFFENCE;
            }
        }
        gameManager.IsBallFree = false;
        gameManager.OnPointReceive = false;
    }

    /*Gkキャッチ 守備メンバーがキックオフ時に使用*/
    public void Catch()
    {
        // OnWait stops Update's steal checks until Restart or SetPlayers(false) clears it.
        gameManager.OnWait = true;
        gameManager.Steel(true);
    }

    public void Restart(Vector3 fallPoint, bool rp = true)
    {
        gameManager.OnWait = false;
        // The player nearest the fall point receives; rp chooses whether point-receive mode is on,
        // and the state goes back to ONGAME.
        nextMainPlayer
            = players.OrderBy(p => Vector3.Distance(p.transform.position, fallPoint)).First();
        gameManager.OnPointReceive = rp;
        gameManager.ReceivePoint = fallPoint;
        nextMainPlayer.Receive();
        gameManager.state = GameManage.State.ONGAME;
    }

    public void RestartCorner(Vector3 fallPoint)
    {
        gameManager.OnWait = false;
        // Same as Restart but point-receive is always on, the timer restarts and the state is left
        // as is.
        nextMainPlayer
            = players.OrderBy(p => Vector3.Distance(p.transform.position, fallPoint)).First();
        gameManager.OnPointReceive = true;
        gameManager.ReceivePoint = fallPoint;
        nextMainPlayer.Receive();
        gameManager.timer.Restart();
    }
    protected float IsShoot(float pr)
    {
        // cnt is pr per unit of goal distance. Each case also needs a shoot angle over 150 for the
        // cursor yaw: within 20 with cnt over 0.05, within 8, or within 10 with trapping. E.g. pr
        // 2 at distance 16 gives 0.125 and shoots; pr 0.5 there gives 0.031 and returns 0.
        float cnt = pr / mainPlayer.DistanceGoal;
        bool ok1 = mainPlayer.DistanceGoal < 20 && (cnt > 0.05f) && (aimGoal.GetShootAngle(cursor.transform.rotation.eulerAngles.y, ball.GetHorizontalPosition()) > 150);
        bool ok2 = mainPlayer.DistanceGoal < 8 && (aimGoal.GetShootAngle(cursor.transform.rotation.eulerAngles.y, ball.GetHorizontalPosition()) > 150);
        bool ok3 = mainPlayer.DistanceGoal < 10 && mainPlayer.trapping > 0 && (aimGoal.GetShootAngle(cursor.transform.rotation.eulerAngles.y, ball.GetHorizontalPosition()) > 150);
        if (ok1 || ok2 || ok3)
        {
               return cnt;
        }
        return 0;
    }

    private void goToBall()
    {
        //ボールに向かう間隔を広める
        if (kickWaitTime > 0)
        {
            // A positive kickWaitTime acts as a running timer: chasing pauses until it passes 0.5
            // s, then it resets to 0 and chasing resumes.
            kickWaitTime += Time.deltaTime;
            if (kickWaitTime > 0.5f)
            {
                kickWaitTime = 0;
            }
            else
            {
                return;
            }
        }
        if (OnOffence)
        {
            //GK以外のなかでボールに一番近いPlayerを取得
            Player otherPlayer = players.Where(p => p.MemberID != 4).OrderBy(p => p.DistanceBallNext).First();

            //ほかメンが早く受け取れるなら、よりメインキャラクターを変更する
            if (otherPlayer != mainPlayer || mainPlayer.playerStatus.status != PlayerStatus.Status.RECEIVE)
            {
                //直近でキャラ交代が行われていたら（パスを受けたら）ここで無視
                if (lastSteelerChangeTime < Time.time - 1f)
                {
                    mainPlayer = otherPlayer;
                    foreach (Player p in players)
                    {
                        if (p != mainPlayer)
                        {
                            p.RunToOffence(true);
                        }
                    }
                    mainPlayer.Receive();
                    lastSteelerChangeTime = Time.time;
                }
            }
        }
        else if (!OnOffence && mainPlayer.IsEnemy == true)
        {
            //GK以外のなかでボールに一番近いPlayerを取得
            Player otherPlayer = players.Where(p => p.MemberID != 4).OrderBy(p => p.DistanceBall).First();
            if (otherPlayer != mainPlayer || mainPlayer.playerStatus.status != PlayerStatus.Status.STEEL)
            {
                if (lastSteelerChangeTime < Time.time - 1f)
                {
                    mainPlayer = otherPlayer;
                    foreach (Player p in players)
                    {
                        if (p != mainPlayer)
                        {
                            p.RunToDefence();
                        }
                    }
                    mainPlayer.RunToSteel();
                    lastSteelerChangeTime = Time.time;
                }
            }
        }
    }

    protected virtual void checkSteelDefender()
    {
        // The side with the ball drives the opposing keeper; the side without it rescores its
        // players and picks a steal chaser.
        if (OnOffence)
        {
            //GKの動作を判定する
            //守備択が検出した場合、GKさせる
            setGKAction();
        }
        else
        {
            setSteelerPoint();
            setSteelDefender(true);
        }
    }

    public void switchSteelDefender()
    {
        if (OnOffence)
        {
            return;
        }

        //キックオフ
        if (OnKickOff)
        {
            OnKickOff = false;
            if (mainPlayer.MemberID != 4)
            {
                return;
            }
        }

        setSteelerPoint();
        setSteelDefender(false);
    }

    protected void setSteelerPoint()
    {
        // The score is minus the angle between ball-to-goal and ball-to-player plus 12 times the
        // distance, and the lowest wins; e.g. 2 units at 30 degrees gives -6, 1 unit at 90 degrees
        // gives -78.
        Vector3 aimVector =
            new Vector3(aimGoal.transform.position.x - ball.transform.position.x, 0, aimGoal.transform.position.z - ball.transform.position.z);
        Vector3 playerVector;
        float ang, dis;

        foreach (Player pl in players)
        {
            if (pl.MemberID == 4)
            {
                continue;
            }
            playerVector = new Vector3(pl.transform.position.x - ball.transform.position.x, 0, pl.transform.position.z - ball.transform.position.z);
            ang = Vector3.Angle(aimVector, playerVector) * -1f;
            dis = Vector3.Distance(ball.GetHorizontalPosition(), pl.transform.position) * 12f;
            pl.SteelerPoint = ang + dis;
        } 
    }

    protected void setSteelDefender(bool changeless)
    {
        //一秒以内はスチール選手変更できず。
        if (changeless && lastSteelerChangeTime > Time.time - 1f)
        {
            return;
        }

        if (changeless)
        {
            mainPlayer = players.Where(p => p.MemberID != 4)
                .OrderBy(p => p.SteelerPoint).First();
        }
        else
        {
            mainPlayer = players.Where(p => p.MemberID != 4).Where(p => p != mainPlayer)
                .OrderBy(p => p.SteelerPoint).First();
        }
        // The chaser only runs to steal within 50 units or from SPECIAL, which is reset to DEFENCE
        // first; only then is the lock time updated.
        if(mainPlayer.DistanceBall < 50f || mainPlayer.playerStatus.status == PlayerStatus.Status.SPECIAL)
        {
            if (mainPlayer.playerStatus.status == PlayerStatus.Status.SPECIAL)
            {
                mainPlayer.playerStatus.status = PlayerStatus.Status.DEFENCE;
            }
            mainPlayer.RunToSteel();
            lastSteelerChangeTime = Time.time;
        }
        foreach (Player p in players)
        {
            if (p != mainPlayer)
            {
                p.RunToDefence();
            }
        }
    }

    protected void setGKAction()
    {
        // Within 10 of the goal a SPECIAL keeper comes out to steal; at 10 or more a STEEL keeper
        // goes back to its initial spot.
        if (mainPlayer.DistanceGoal < 10 && OtherGK.playerStatus.status == PlayerStatus.Status.SPECIAL)
        {
            OtherGK.RunToSteel();
        }
        else if (mainPlayer.DistanceGoal >= 10 && OtherGK.playerStatus.status == PlayerStatus.Status.STEEL)
        {
            OtherGK.RunOrSetToInit(true);
        }
    }

    private void switchOffence()
    {
        Player gk = players.Where(p => p.MemberID == 4).SingleOrDefault();
        // A keeper holding the ball becomes mainPlayer; otherwise the nearest player, keeper
        // included, does.
        if (gk.handingBall)
        {
            mainPlayer = gk;
        }
        else
        {    
            mainPlayer = players.OrderBy(a => a.DistanceBall).First();
        }
        mainPlayer.RunToDribble();
        OnOffence = true;
        foreach (Player pl in players)
        {
            // Throwers stay in place while the rest run to offence.
            if (pl.playerStatus.status != PlayerStatus.Status.THROW && pl != mainPlayer)
            {
                pl.RunToOffence(false);
            }
        }
    }

    private void switchDefence()
    {
        foreach (Player pl in players)
        {
            pl.RunToDefence();
        }
        // OnOffence is cleared first, since switchSteelDefender returns at once on offence.
        OnOffence = false;
        switchSteelDefender();
    }

    protected virtual void pass(Player np = null)
    {
        nextMainPlayer = np;
        Debug.Log("passTo: " + nextMainPlayer.gameObject.name);
        // The callback reads nextMainPlayer when it runs, not when pass is called, then makes that
        // player receive, plays the pass sound and makes it mainPlayer.
        mainPlayer.Pass(0.4f,false, () => { nextMainPlayer.Receive();
            gameManager.gameSound.put("clipPass");
            mainPlayer = nextMainPlayer;
            return; }, nextMainPlayer.transform);
    }

    protected virtual Player searchPassPlayer(float minRenge, float maxRenge)
    {
        // Returns null here; subclasses may override it.
        return null;
    }

    public void SetMyGoalKick()
    {
        // The cast needs member 4 to be a PlayerGK; the ball is stopped at the keeper before it
        // catches.
        PlayerGK gk = (PlayerGK)players.Where(p => p.MemberID == 4).SingleOrDefault();
        ball.Stop(gk.transform.position);
        gk.Catche();
    }

    public Transform GetMainPlayer()
    {
        if (mainPlayer == null)
        { 
            // Picks the nearest player to the ball if no mainPlayer is set yet.
            mainPlayer = this.players.OrderBy(p => p.DistanceBall).First();
        }
        return mainPlayer.transform;
    }
    /*指定した背番号のPlayerを返す*/
    public Player GetPlayerById(int memId)
    {
        return players.Where(p => p.MemberID == memId).SingleOrDefault();
    }
    public void SetPlayers(bool show)
    {
        foreach(Player p in players) {
            p.gameObject.SetActive(show);
        }

        // Hiding also clears the keeper's handingBall and OnWait; the pointer is hidden in both
        // cases.
        if (show == false)
        {
            Player gk = players.Where(p => p.MemberID == 4).SingleOrDefault();
            gk.handingBall = false;
            this.gameManager.OnWait = false;
        }
        pointer.SetActive(false);
    }

    /// <summary>
    /// Does nothing here; subclasses may override it.
    /// </summary>
    public virtual void SetEndPosition(int gd)
    {
    }

    public void RemoveAnimationEvents()
    {
        foreach(Player pl in players)
        {
            pl.frameEventReceiver.RemoveEvents();
        }

    }

    public void SetReplayMode()
    {
        foreach (Player pl in players)
        {
            // Every player gets REPLAY status.
            pl.playerStatus.status = PlayerStatus.Status.REPLAY;
        }
    }

    public PlayerStatus.Status GetStatusMain()
    {
        return mainPlayer.playerStatus.status;
    }

    private Vector3 getVector3resetY(Vector3 vec, float rY = 0.1f)
    {
        // Keeps x and z and replaces y with rY, 0.1 by default.
        return new Vector3(vec.x, rY, vec.z);
    }
}
