/*
 * Controls the non-enemy team. Every frame it places the pointer marker under the player being
 * controlled, or under the one about to receive, and while defending it sends that player to
 * steal. SearchKickAction turns a power ratio and the cursor direction into a shot, pass, throw-in
 * or corner kick. It picks the teammate nearest a projected point as receiver, and a completed
 * pass hands control to that teammate. The remaining methods pick pass candidates, switch
 * defenders, and place the five players for end-of-match and league-result animations, using state
 * inherited from AIController.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class AIControllerAlly : AIController
{
    override protected void Awake()
    {
        // The team list and the offence flag are assigned before base.Awake() runs, so both are
        // already set when the base initialisation executes.
        players = FindObjectsOfType<Player>().Where(p => !p.IsEnemy).ToArray();
        OnOffence = true;
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();

        // During a goal or replay, or when no player is controlled or pending, the pointer keeps
        // its height but is moved to x and z of 1000 to put it out of view.
        if (gameManager.state == GameManage.State.GOAL ||
            gameManager.state == GameManage.State.REPLAY ||
            (mainPlayer == null
            && nextMainPlayer == null))
        {
            pointer.transform.position = new Vector3(1000f, pointer.transform.position.y, 1000f);
        }
        else if (mainPlayer == null ||
                 (nextMainPlayer != null &&
             nextMainPlayer.playerStatus.status == PlayerStatus.Status.RECEIVE))
        {
            // This branch also runs when mainPlayer is null; nextMainPlayer is then non-null,
            // because the first branch already caught the case where both are null.
            pointer.transform.position = new Vector3(nextMainPlayer.transform.position.x, pointer.transform.position.y
                                                     , nextMainPlayer.transform.position.z);
        }
        else
        {
             pointer.transform.position = new Vector3(mainPlayer.transform.position.x, pointer.transform.position.y
                                                     , mainPlayer.transform.position.z);

            // An automatic run to steal only happens while defending and not waiting, and it is
            // not restarted once the main player's status is already STEEL.
            if (!OnOffence && !gameManager.OnWait &&
                mainPlayer.playerStatus.status != PlayerStatus.Status.STEEL)
                mainPlayer.RunToSteel();
        }
        // The cursor is hidden only when a wait starts while defending; nothing here shows it
        // again.
        if (gameManager.OnWait && !OnOffence && cursor.activeSelf)
            cursor.SetActive(false);
    }

    public void SearchKickAction(float powerRatio, bool chip = false)
    {
        // Kick input only acts while the main player is dribbling, taking a throw-in or taking a
        // corner; in any other state the call does nothing.
        if (mainPlayer.playerStatus.status != PlayerStatus.Status.DRIBBLE &&
            mainPlayer.playerStatus.status != PlayerStatus.Status.THROW &&
            mainPlayer.playerStatus.status != PlayerStatus.Status.CORNER)
            return;

        // The player turns toward the kick direction only when no trap animation is playing and
        // the ball is below a height of 1.
        if (!mainPlayer.playerStatus.animatorInfo.IsName("TrapUp") &&
            !mainPlayer.playerStatus.animatorInfo.IsName("TrapHead") && ball.transform.position.y < 1f)
            mainPlayer.playerStatus.RotateOnDribble(true);

        // Maps powerRatio linearly so that 0 gives 0.333, 0.5 gives 0.667 and 1 gives 1.0. The
        // result scales both the shot and the pass projection below.
        float moveRatio = (0.5f + powerRatio) / 1.5f;

        //shoot shoot
        if (mainPlayer.playerStatus.status == PlayerStatus.Status.DRIBBLE)
        {
            // A positive timing from IsShoot, without chip, makes the kick a shot with no explicit
            // target. The method then returns before any receiver is chosen or any ball target is
            // set.
            var sTime = IsShoot(powerRatio);
            if (sTime > 0 && !chip)
            {
                Debug.Log("SHOOT");
                mainPlayer.Shoot(moveRatio, sTime, null);
                return;
            }
        }

        // e lies 17 × moveRatio ahead along the cursor and is the landing point for throw-ins and
        // corners. t lies 14 × moveRatio ahead and is used for receiver choice and the ball
        // target. For example, moveRatio 1 gives points 17 and 14 units ahead.
        var e = mainPlayer.transform.position + cursor.transform.forward * moveRatio * 17f;
        var t = mainPlayer.transform.position + cursor.transform.forward * moveRatio * 14f;

        // The receiver is the OFFENCE or DEFAULT teammate closest to t, after t is shifted 1 unit
        // on x against fieldDirectionTeam.
        nextMainPlayer = (from p in players where (p.playerStatus.status == PlayerStatus.Status.OFFENCE || 
                                                   p.playerStatus.status == PlayerStatus.Status.DEFAULT)    //PASS OR DEFAULT
            orderby Vector3.Distance(new Vector3(t.x - 1.0f * fieldDirectionTeam, t.y, t.z), p.transform.position) select p).ToArray()[0];

        if (mainPlayer.playerStatus.status == PlayerStatus.Status.THROW) //throw
        {
            // The throw-in and corner callbacks only trigger the reception and leave mainPlayer
            // unchanged; only the pass callback transfers control.
            mainPlayer.Throw(e, () => nextMainPlayer.Receive());
        }
        else if (mainPlayer.playerStatus.status == PlayerStatus.Status.CORNER)
        {
            mainPlayer.CornerKick(e, () => nextMainPlayer.Receive());
        }
        else
            mainPlayer.Pass(moveRatio, chip, () => {
                // The lambda reads nextMainPlayer when the pass completes, not when it is created.
                // If that field changes before the ball arrives, the newer player receives the
                // ball and takes control.
                if (nextMainPlayer != null)
                    nextMainPlayer.Receive();
                gameManager.IsBallFree = true;
                gameManager.gameSound.put("clipPass");

                mainPlayer = nextMainPlayer; }, null) ;

        //ball target position
        ball.SetTargetPosition(t);
    }

    // キック時のパスの最大長
    public float GetMaxRange()
    {
        // Throw-ins and the player with MemberID 4 get a pass range of 20; every other kick gets
        // 30.
        if (mainPlayer.playerStatus.status == PlayerStatus.Status.THROW)
            return 20f;

        if (mainPlayer.MemberID == 4)
            return 20f;

        return 30f;
    }

    /// <summary>
    /// Takes teammates strictly between the two ranges, sorted by descending GetPassAngle against
    /// the cursor yaw. Gives null when none qualify.
    /// </summary>
    protected override Player searchPassPlayer(float minRenge, float maxRenge)
    {
        Player[] candi = players
            .Where(p => p.playerStatus.status == PlayerStatus.Status.OFFENCE 
                   || p.playerStatus.status == PlayerStatus.Status.DEFAULT)    //PASS OR DEFAULT
            .Where(p => Vector3.Distance(p.transform.position, mainPlayer.transform.position) > minRenge)
            .Where(p => Vector3.Distance(p.transform.position, mainPlayer.transform.position) < maxRenge)
            .OrderBy(p => p.GetPassAngle(cursor.transform.rotation.eulerAngles.y) * -1f).ToArray();
        return candi.FirstOrDefault();
    }

    protected override void checkSteelDefender()
    {
        // While attacking, only the goalkeeper action runs. While defending, control switches to
        // another defender only after the main player is more than 25 units from the ball.
        if (OnOffence)
        {
            setGKAction();
        }
        else if (mainPlayer.DistanceBall > 25f)
        {
            switchSteelDefender(); //ボールが25M以上離れたら最も近い選手に切り替え
        }
    }

    public Player GetNearPlayer(Vector3 point)
    {
        // Considers every teammate whatever its status, the main player included.
        return players.OrderBy(p => Vector3.Distance(p.transform.position, point)).First();
    }

    public override void SetEndPosition(int gd)
    {
        // ゴールを決められたとき
        if (gd >= 4) {
            // All five players share one position. Their yaws step by 72 degrees (0, 72, 144, 216,
            // 288), so the team faces outward around a full circle.
            players[0].SetEndMotion("Clear_3C", 0f, true, new Vector3(-21f, -0.06f, -6f), new Vector3(0f, 0f, 0f));
            players[1].SetEndMotion("Clear_3C", 0f, true, new Vector3(-21f, -0.06f, -6f), new Vector3(0f, 72f, 0f));
            players[2].SetEndMotion("Clear_3C", 0f, true, new Vector3(-21f, -0.06f, -6f), new Vector3(0f, 144f, 0f));
            players[3].SetEndMotion("Clear_3C", 0f, true, new Vector3(-21f, -0.06f, -6f), new Vector3(0f, 216f, 0f));
            players[4].SetEndMotion("Clear_3C", 0f, true, new Vector3(-21f, -0.06f, -6f), new Vector3(0f, 288f, 0f));
        }
        // 敵にゴールを決められたとき
        else if (gd <= -1) {
            // Any negative value uses the same positions as case 0, with different per-player
            // values and a different yaw for players[3].
            players[0].SetEndMotion ("Clear_0_1_2", 0.87f, false, new Vector3 (-18.3f, 0f, -5.9f), new Vector3 (0f, -90f, 0f));
            players[1].SetEndMotion ("Clear_0_1_2", 0.79f, false, new Vector3 (-18.6f, 0f, -7.1f), new Vector3 (0f, -60.5f, 0f));
            players[2].SetEndMotion ("Clear_0_1_2", 0.97f, false, new Vector3 (-18.8f, 0f, -4.5f), new Vector3 (0f, -144.8f, 0f));
            players[3].SetEndMotion ("Clear_0_1_2", 0.97f, false, new Vector3 (-19.5f, 0f, -7.9f), new Vector3 (0f, 120f, 0f));
            players[4].SetEndMotion ("Clear_0_1_2", 0.73f, false, new Vector3 (-19.6f, 0f, -3.5f), new Vector3 (0f, -156.4f, 0f));
        }
        else {
            // Values from 0 to 3 each select their own layout. Case 1 lines the players up at x
            // -22 with varying z. Case 2 does the same at x -21.8. Case 3 keeps z at -6 and
            // spreads the players along x.
            switch (gd) {
            case 0:
                players[0].SetEndMotion("Clear_0_1_2", 0.65f, false, new Vector3(-18.3f, 0f, -5.9f), new Vector3(0f, -90f, 0f));
                players[1].SetEndMotion("Clear_0_1_2", 0.57f, false, new Vector3(-18.6f, 0f, -7.1f), new Vector3(0f, -60.5f, 0f));
                players[2].SetEndMotion("Clear_0_1_2", 0.5f, false, new Vector3(-18.8f, 0f, -4.5f), new Vector3(0f, -144.8f, 0f));
                players[3].SetEndMotion("Clear_0_1_2", 0.43f, false, new Vector3(-19.5f, 0f, -7.9f), new Vector3(0f, -12.3f, 0f));
                players[4].SetEndMotion("Clear_0_1_2", 0.35f, false, new Vector3(-19.6f, 0f, -3.5f), new Vector3(0f, -156.4f, 0f));
                break;
            case 1:
                players[0].SetEndMotion("Clear_0_1_2", 0.26f, false, new Vector3(-22f, 0f, -5.6f), new Vector3(0f, -90f, 0f));
                players[1].SetEndMotion("Clear_0_1_2", 0.19f, false, new Vector3(-22f, 0f, -4.96f), new Vector3(0f, -90f, 0f));
                players[2].SetEndMotion("Clear_0_1_2", 0.12f, false, new Vector3(-22f, 0f, -6.83f), new Vector3(0f, -90f, 0f));
                players[3].SetEndMotion("Clear_0_1_2", 0.19f, false, new Vector3(-22f, 0f, -6.2f), new Vector3(0f, -90f, 0f));
                players[4].SetEndMotion("Clear_0_1_2", 0.04f, false, new Vector3(-22f, 0f, -4.28f), new Vector3(0f, -90f, 0f));
                break;
            case 2:
                players[0].SetEndMotion("Clear_3A", 0.3f, true, new Vector3(-21.8f, 0f, -6.8f), new Vector3(0f, -90f, 0f));
                players[1].SetEndMotion("Clear_3A", 0.1f, true, new Vector3(-21.8f, 0f, -5.2f), new Vector3(0f, -90f, 0f));
                players[2].SetEndMotion("Clear_3A", 0.4f, true, new Vector3(-21.8f, 0f, -7.6f), new Vector3(0f, -90f, 0f));
                players[3].SetEndMotion("Clear_3A", 0.2f, true, new Vector3(-21.8f, 0f, -6f), new Vector3(0f, -90f, 0f));
                players[4].SetEndMotion("Clear_3A", 0f, true, new Vector3(-21.8f, 0f, -4.4f), new Vector3(0f, -90f, 0f));
                break;
            case 3:
                players[0].SetEndMotion("Clear_3B", 0.2f, true, new Vector3(-21.7f, 0f, -6f), new Vector3(0f, -90f, 0f));
                players[1].SetEndMotion("Clear_3B", 0.6f, true, new Vector3(-23.1f, 0f, -6f), new Vector3(0f, -90f, 0f));
                players[2].SetEndMotion("Clear_3B", 0f, true, new Vector3(-21.0f, 0f, -6f), new Vector3(0f, -90f, 0f));
                players[3].SetEndMotion("Clear_3B", 0.4f, true, new Vector3(-22.4f, 0f, -6f), new Vector3(0f, -90f, 0f));
                players[4].SetEndMotion("Clear_3B", 0.8f, true, new Vector3(-23.8f, 0f, -6f), new Vector3(0f, -90f, 0f));
                break;
            }
        }
    }

    public void SetLeagueClearPosition(int rank)
    {
        var es = new Vector3(0f, -180f, 0f);
        var p = new Vector3[5] { 
            new Vector3(1.9f, 0f, -3f),
            new Vector3(1.2f, 0f, -3f),
            new Vector3(0.5f, 0f, -3f),
            new Vector3(-0.2f, 0f, -3f),
            new Vector3(-0.9f, 0f, -3f)
        };

        var et = new Vector3(10f, -200f, 0f);
        var ep = new Vector3[5] { 
            new Vector3(2.3f, 0f, -3.2f),
            new Vector3(1.4f, 0f, -3.2f),
            new Vector3(0.5f, 0f, -3.2f),
            new Vector3(-0.4f, 0f, -3.2f),
            new Vector3(-1.3f, 0f, -3.2f)
        };

        var gp = new Vector3[5] { 
            new Vector3(1.8f, 0f, -2.8f),
            new Vector3(1.5f, 0f, -3.2f),
            new Vector3(0.5f, 0f, -3.2f),
            new Vector3(-0.4f, 0f, -3.2f),
            new Vector3(-1.0f, 0f, -2.8f)
        };

        // Rank 1 uses the gp positions with rotation et, and ranks 2 and 3 use the p positions
        // with rotation es. Any other rank, including 0 or above 3, falls back to Clear_0_1_2 with
        // the p positions.
        if (rank == 1) {
            players[0].SetEndMotion("LeagueEndGold", 0.9f, false, gp[0], et);
            players[1].SetEndMotion("LeagueEndGold", 0.7f, false, gp[1], et);
            players[2].SetEndMotion("LeagueEndGold", 0.5f, false, gp[2], et);
            players[3].SetEndMotion("LeagueEndGold", 0.3f, false, gp[3], et);
            players[4].SetEndMotion("LeagueEndGold", 0.1f, false, gp[4], et);
        } else if (rank == 2) {
            players[0].SetEndMotion("LeagueEndSilver", 0.3f, false, p[0], es);
            players[1].SetEndMotion("LeagueEndSilver", 0.3f, false, p[1], es);
            players[2].SetEndMotion("LeagueEndSilver", 0.8f, false, p[2], es);
            players[3].SetEndMotion("LeagueEndSilver", 0.3f, false, p[3], es);
            players[4].SetEndMotion("LeagueEndSilver", 0.3f, false, p[4], es);
        } else if (rank == 3) {
            players[0].SetEndMotion("LeagueEndBronze", 0.3f, false, p[0], es);
            players[1].SetEndMotion("LeagueEndBronze", 0.3f, false, p[1], es);
            players[2].SetEndMotion("LeagueEndBronze", 0.8f, false, p[2], es);
            players[3].SetEndMotion("LeagueEndBronze", 0.3f, false, p[3], es);
            players[4].SetEndMotion("LeagueEndBronze", 0.3f, false, p[4], es);
        } else {
            players[0].SetEndMotion("Clear_0_1_2", 0.87f, false, p[0], es);
            players[1].SetEndMotion("Clear_0_1_2", 0.79f, false, p[1], es);
            players[2].SetEndMotion("Clear_0_1_2", 0.73f, false, p[2], es);
            players[3].SetEndMotion("Clear_0_1_2", 0.79f, false, p[3], es);
            players[4].SetEndMotion("Clear_0_1_2", 0.87f, false, p[4], es);
        }
    }
}
