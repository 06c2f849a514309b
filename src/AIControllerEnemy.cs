/*
 * Runs the enemy team with the field direction mirrored. Every frame outside replays, a dribbling
 * player shoots once within a randomly drawn distance of goal, and passes when the allied main
 * player closes in ahead of it. That shot distance is re-drawn at start, on each steal and on each
 * pass, and is set to 10 when the dribbler is pressed near goal. Receivers come from getCandidates
 * and are skipped when an ally sits at a similar ball angle but nearer the ball. At set pieces the
 * enemy picks a receiver, and once the ball is received the allies are switched to defence.
 */
using System.Linq;
using UnityEngine;

public class AIControllerEnemy : AIController
{
    /// <summary>
    /// Filled with the non-enemy players in Awake; searchPassPlayer reads it to detect allies that
    /// block a pass lane.
    /// </summary>
    private Player[] allies = new Player[11];
    /// <summary>
    /// Set only through the int overload of Random.Range, whose upper bound is exclusive, so
    /// Range(5, 11) gives 5 to 10.
    /// </summary>
    private int shootDistance;

    override protected void Awake()
    {
        // A value of -1 mirrors every x offset built from fieldDirectionTeam, such as the probes
        // in checkAndPass and the ordering in getCandidates.
        fieldDirectionTeam = -1; //DEFAULT 1
        // make array to find main player
        players = FindObjectsOfType<Player>().Where(p => p.IsEnemy).ToArray();
        allies = FindObjectsOfType<Player>().Where(p => !p.IsEnemy).ToArray();
        
        OnOffence = false;
        base.Awake();
    }

    public override void aicStart()
    {
        base.aicStart();
        shootDistance = UnityEngine.Random.Range(5, 11);
    }

    protected override void Update()
    {
        base.Update();

        if (gameManager.state == GameManage.State.REPLAY)
            return;

        checkAndShoot();
        checkAndPass();
    }

    private void checkAndShoot()
    {
        if (mainPlayer == null || mainPlayer.playerStatus.status != PlayerStatus.Status.DRIBBLE)
            return;

        if (mainPlayer.DistanceGoal > shootDistance)
            return;

        // Random.Range(0, 11) on ints gives an index from 0 to 10. The timing 1/DistanceGoal
        // shrinks with distance; at 5 units it is 0.2.
        var target = aimGoal.GetShootPoint(UnityEngine.Random.Range(0, 11));
        Debug.Log("SHOOOTDIS:"+shootDistance);
        mainPlayer.Shoot(UnityEngine.Random.Range(0.6f, 1f), 1.0f/mainPlayer.DistanceGoal, target);
    }

    private void checkAndPass()
    {
        if (mainPlayer == null || mainPlayer.playerStatus.status != PlayerStatus.Status.DRIBBLE)
            return;
        // The probes sit 3 and 1 units ahead in the attack direction at ground level. An enemy at
        // x = 10 with direction -1 probes x = 7 and x = 9. A pass is triggered when the allied
        // main player is within 2 of the far probe, or within 1 + stageRatio of the near probe.
        var p3 = new Vector3(mainPlayer.transform.position.x + 3.0f * fieldDirectionTeam, 0f, mainPlayer.transform.position.z);
        var p1 = new Vector3(mainPlayer.transform.position.x + 1.0f * fieldDirectionTeam, 0f, mainPlayer.transform.position.z);

        bool passable = false;
        if (Vector3.Distance(p3, gameManager.aiAlly.GetMainPlayer().position) < 2.0f)
            passable = true;
        else if (Vector3.Distance(p1, gameManager.aiAlly.GetMainPlayer().position) < (1.0f + stageRatio))
            passable = true;

        // Under 10 units from goal, the pass is dropped and shootDistance becomes 10. On the next
        // frame checkAndShoot sees DistanceGoal below 10, at or under shootDistance, and shoots.
        if(passable && mainPlayer.DistanceGoal < 10f)
        {
            shootDistance = 10;
            passable = false;
        }


        if (passable)
            pass();
    }

    override protected void pass(Player np = null)
    {
        // Each pass re-draws the shot distance from 6 to 10.
        shootDistance = UnityEngine.Random.Range(6, 11);
        nextMainPlayer = np;
        if (nextMainPlayer == null)
            nextMainPlayer = searchPassPlayer(3, 20);
        if (nextMainPlayer == null)
            return;

        var distance = Vector3.Distance(mainPlayer.transform.position, nextMainPlayer.transform.position);
        // The pass move is distance/40 with a floor of 0.35. A 20-unit pass gives 0.5, while an
        // 8-unit pass gives 0.2 and is raised to 0.35.
        var eachMove = distance/40;
        if (eachMove < 0.35f) eachMove = 0.35f;

        mainPlayer.Pass(eachMove, false, () => { if (nextMainPlayer != null)
                                            nextMainPlayer.Receive(); }, nextMainPlayer.transform);
    }

    override protected Player searchPassPlayer(float minRenge, float maxRenge)
    {
        bool searching = false;
        Player[] candi = getCandidates(minRenge, maxRenge);
        // Candidates are tried in getCandidates order. One is rejected if any ally is within 15
        // degrees of it in AngleBall and is nearer the ball. If every candidate is rejected, the
        // result is null and pass() gives up.
        foreach (Player p0 in candi)
        {
            searching = true;
            foreach (Player p1 in allies)
            {
                if (Mathf.Abs(p0.AngleBall - p1.AngleBall) < 15f &&
                    p0.DistanceBall > p1.DistanceBall)
                {
                    searching = false;
                    break;
                }
            }
            if (searching)
                return p0;
        }
        return null;
    }

    public override void Steel()
    {
        shootDistance = UnityEngine.Random.Range(5, 11);
        base.Steel();
    }

    private Player[] getCandidates(float minRenge, float maxRenge)
    {
        // The ordering key is x × -fieldDirectionTeam. With direction -1 this sorts by ascending
        // x, so the candidate furthest along the attack direction comes first.
        var candi = (from p in players where (p.playerStatus.status == PlayerStatus.Status.OFFENCE || 
                                              p.playerStatus.status == PlayerStatus.Status.DEFAULT)    //PASS OR DEFAULT
            where Vector3.Distance(p.transform.position, mainPlayer.transform.position) > minRenge      //近すぎない
            where Vector3.Distance(p.transform.position, mainPlayer.transform.position) < maxRenge      //遠すぎない
            orderby (p.transform.position.x * (-fieldDirectionTeam)) select p).ToArray();
        
        //pass everywhere
        if (candi.Length == 0 || candi[0] == null)
        {
            // With no candidate in range, every other enemy is sorted by ball distance, so the
            // array is empty only when the passer is alone.
            candi = (from p in players where p != mainPlayer orderby (p.DistanceBall) select p).ToArray();
        }

        return candi;
    }

    //投球で、ボールが場外かつポゼッションのチームのスローイン
    public override void SetThrowIn(Vector3 pos)
    {
        base.SetThrowIn(pos);
        if (OnOffence)
        {
            // During offence the throw goes to the first candidate between 2 and 20 units away.
            // Once it is received, the allies are switched to defence.
            var candi = getCandidates(2, 20);
            nextMainPlayer = candi[0];

            mainPlayer.Throw(nextMainPlayer.transform.position, () =>
                {
                    nextMainPlayer.Receive();
                    gameManager.AllyToDefence();
                });
        }
    }

    public override void SetCornerKick(Vector3 point, Vector3 multiply)
    {
        base.SetCornerKick(point, multiply);
        // The int overload gives 1 to 3, and that number is matched against MemberID to pick the
        // corner receiver.
        var mid = UnityEngine.Random.Range(1, 4);
        Debug.Log(mid);

        if (OnOffence)
        {
            nextMainPlayer = players.Where(p => p.MemberID == mid).SingleOrDefault();

            mainPlayer.CornerKick(nextMainPlayer.transform.position, () =>
                {
                    nextMainPlayer.Receive();
                    gameManager.AllyToDefence();
                });
        }
    }

    public void SetInertial(float t)
    {
        // Only takes effect while the main player is in the STEEL state.
        if (mainPlayer.playerStatus.status == PlayerStatus.Status.STEEL)
            mainPlayer.playerStatus.SetInertial(t);
    }
}
