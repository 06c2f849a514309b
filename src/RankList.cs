/*
 * Builds the 12-row league table UI. PrepareList caches each row's Text and Image children and
 * must run before SetList or GetRank. SetList fills the cells from DB.instance.GetScoreSeat and
 * moves highlight bars to the player's row. GetRank and SetLowBg then read ranks back from the
 * cached team-name texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RankList : MonoBehaviour {

    [SerializeField] GameObject[] rows = new GameObject[12];
    /// <summary>
    /// There are eight columns per row: rank, team, played, won, drawn, lost, goal difference and
    /// points.
    /// </summary>
    Text[,] listTexts = new Text[12, 8];
    Image[] emblems = new Image[12];
    
    [SerializeField] RectTransform bgSpeedFc;
    [SerializeField] RectTransform bgEnemy;
    [SerializeField] GameObject riseLine;

    public void PrepareList()
    {
        for( int i = 0; i < 12; i++)
        {
            listTexts[i, 0] = rows[i].transform.FindChild("rank").GetComponent<Text> ();
            listTexts[i, 1] = rows[i].transform.FindChild("team").GetComponent<Text>();
            listTexts[i, 2] = rows[i].transform.FindChild("pld").GetComponent<Text>();
            listTexts[i, 3] = rows[i].transform.FindChild("w").GetComponent<Text>();
            listTexts[i, 4] = rows[i].transform.FindChild("d").GetComponent<Text>();
            listTexts[i, 5] = rows[i].transform.FindChild("l").GetComponent<Text>();
            listTexts[i, 6] = rows[i].transform.FindChild("gd").GetComponent<Text>();
            listTexts[i, 7] = rows[i].transform.FindChild("pt").GetComponent<Text>();
            emblems[i] = rows[i].transform.FindChild("emblem").GetComponent<Image>();
        }
    }

    public void SetList(int season, int played)
    {
        // The code reads the first 12 seats, and teamId 0 marks the player's team. That team's
        // emblem depends on DB.instance.CurrentColor.
        ScoreSeat[] list = DB.instance.GetScoreSeat(season, played, true);

        for ( int i = 0; i < 12; i++)
        {
            listTexts[i, 0].text = list[i].rank.ToString();

            if (list[i].teamId == 0) {
                emblems[i].sprite = Resources.Load<Sprite>("texture/emblem/emblem_0_" + DB.instance.CurrentColor.ToString());
            } else {
                emblems[i].sprite = Resources.Load<Sprite>("texture/emblem/emblem_" + list[i].teamId.ToString());
            }
            listTexts[i, 1].text = DB.instance.GetTeamInfo(list[i].teamId).name;
            listTexts[i, 2].text = list[i].played.ToString();
	        listTexts[i, 3].text = list[i].win.ToString();
	        listTexts[i, 4].text = list[i].draw.ToString();
	        listTexts[i, 5].text = list[i].loose.ToString();
	        listTexts[i, 6].text = list[i].goalDefference.ToString();
	        listTexts[i, 7].text = list[i].point.ToString();
        }

        // Single throws unless exactly one seat has teamId 0. The bar moves 60 units per rank, so
        // rank 3 puts it at y = -180.
        int myRank = list.Where(data => data.teamId == 0).Single().rank;
        bgSpeedFc.anchoredPosition = new Vector2(bgSpeedFc.anchoredPosition.x, -60f * myRank);

        // The rise line is hidden only when season is 5.
        riseLine.SetActive(season != 5);
    }

    // シーズン終わって、ランクが変わる前に確認されるチームを取得
    public string GetRank(string name)
    {
        for (int i = 0; i < 12; i++)
        {
            // The match is on the displayed team-name text. The method returns the rank text, or
            // an empty string if no row has that name.
            if (listTexts[i, 1].text == name) {
                return listTexts[i, 0].text;
            }
        }

        return string.Empty;
    }

    // イレギュラーなチェック
    public int GetMyRankByLeague(int s, int pl = 10)
    {
        ScoreSeat[] list = DB.instance.GetScoreSeat(s, pl, true);
        return list.Where(data => data.teamId == 0).Single().rank;
    }

    // 非ランクアップ時クイック用
    public void SetLowBg(string name)
    {
        // If the name is not listed, GetRank returns an empty string and int.Parse throws.
        int rank = int.Parse(GetRank(name));

        bgEnemy.anchoredPosition = new Vector2(bgEnemy.anchoredPosition.x, -60f * rank);
    }
}
