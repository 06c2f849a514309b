/*
 * Precomputes stat tables. PlayerMaster holds four values, and DBPlayerMaster's constructor fills
 * 14 player types at levels 0 to 50 plus 51 enemy levels, which are read back by index through
 * getInfo and getInfoEnemy.
 */
using UnityEngine;

public class PlayerMaster {

	public float shoot;
	public float physical;
	public float speed;
	public float nextExp;

}

public class DBPlayerMaster {

	/// <summary>
	/// Indexed as [type, level]; getInfo has no range check, so a p outside 0–13 or an lv outside
	/// 0–50 throws.
	/// </summary>
	public PlayerMaster[,] playerMaster = new PlayerMaster[14,51];
	public PlayerMaster[] enemyMaster = new PlayerMaster[51];

	public PlayerMaster getInfo (int p, int lv) {

		return this.playerMaster [p, lv];

	}

	public PlayerMaster getInfoEnemy(int p){

		return this.enemyMaster [p];

	}

	private void setMasterInfo (int p, int lv, float sht, float phy, float spd, float exp) {

		this.playerMaster [p, lv] = new PlayerMaster ();
		this.playerMaster [p, lv].shoot = sht;
		this.playerMaster [p, lv].physical = phy;
		this.playerMaster [p, lv].speed = spd;
		this.playerMaster [p, lv].nextExp = exp;

	}

	private void setEnemyInfo(int p, float sht, float phy, float spd){

		this.enemyMaster [p] = new PlayerMaster ();
		this.enemyMaster [p].shoot = sht;
		this.enemyMaster [p].physical = phy;
		this.enemyMaster [p].speed = spd;

	}

	public DBPlayerMaster(){

		this.setMaster ();

	}

	private void setMaster () {

		for (int i = 0; i <= 50; i++) {

			// Stats grow linearly with m and nextExp grows with its cube. At level 25, m is 2, so
			// type 0 gets shoot 240, physical 200, speed 180 and nextExp 400×8 = 3200. At level
			// 50, m is 3 and nextExp is 27 times its base.
			float m = i * 0.04f + 1;
			float mm = m * m * m;

			setMasterInfo (0 ,i , 120 * m, 100 * m, 90 * m, 400 * mm);
			setMasterInfo (1 ,i , 100 * m, 90 * m, 115 * m, 420 * mm);
			setMasterInfo (2 ,i , 100 * m, 80 * m, 120 * m, 440 * mm);
			setMasterInfo (3 ,i , 75 * m, 120 * m, 100 * m, 430 * mm);
			setMasterInfo (4 ,i , 80 * m, 115 * m, 110 * m, 450 * mm);
			setMasterInfo (5 ,i , 150 * m, 140 * m, 150 * m, 610 * mm);

			setMasterInfo (6 ,i , 120 * m, 180 * m, 160 * m, 640 * mm);
			setMasterInfo (7 ,i , 210 * m, 180 * m, 170 * m, 720 * mm);
			setMasterInfo (8 ,i , 200 * m, 200 * m, 200 * m, 780 * mm);
			setMasterInfo (9 ,i , 210 * m, 250 * m, 245 * m, 910 * mm);

			setMasterInfo (10 ,i , 180 * m, 250 * m, 220 * m, 880 * mm);
			setMasterInfo (11 ,i , 220 * m, 190 * m, 280 * m, 920 * mm);
			setMasterInfo (12 ,i , 240 * m, 230 * m, 210 * m, 960 * mm);

			setMasterInfo (13 ,i , 260 * m, 240 * m, 220 * m, 1000 * mm);
		}

		for (int i = 0; i <= 50; i++) {
			
			// All three enemy stats are equal and grow by 10 per level, from 50 at level 0 to 550
			// at level 50; nextExp stays 0.
			setEnemyInfo(i, 50 +  i * 10, 50 +  i * 10, 50 +  i * 10);
		}

	}


}
