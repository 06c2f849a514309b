using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage menu of the title screen: a button per stage opens a dialog that starts the match.
/// </summary>
public class SelectGame : MonoBehaviour {

	Select selectMain;

	[SerializeField]
	private GameObject stageMenu;
	/// <summary>
	/// 50 buttons; button i starts stage i+1.
	/// </summary>
	[SerializeField]
	private Button[] btnStages;
	[SerializeField]
	private GameObject dialog;
	[SerializeField]
	private Text txDialogTeam;
	[SerializeField]
	private Text txDialogStamina;
	[SerializeField]
	private Button btnPlay;
	[SerializeField]
	private Button btnClose;

	void Awake() {
		selectMain = GetComponent<Select>();

		for (int i = 0; i < btnStages.Length; i++) {
			int stage = i + 1;
			btnStages[i].onClick.AddListener(() => showDialog(stage));
		}
		// Ten stages per league: stages 1-10 load league 0 (gameA), 41-50 league 4 (gameE).
		btnPlay.onClick.AddListener(() => selectMain.ToGameScene((DB.instance.SelectedStageId - 1) / 10));
		btnClose.onClick.AddListener(() => dialog.SetActive(false));
	}

	/// <summary>
	/// Brings the stage menu in once the title fade has ended.
	/// </summary>
	public void StageMenuIn() {
		stageMenu.SetActive(true);
		selectMain.PlaySE(1);
	}

	void showDialog(int stage) {
		selectMain.PlaySE(0);
		DB.instance.SelectedStageId = stage;
		txDialogTeam.text = DB.instance.GetTeamInfo(stage).name;
		updateDialogStamina();
		dialog.SetActive(true);
	}

	/// <summary>
	/// Select.Awake may call this before this Awake, so it uses only serialized fields.
	/// </summary>
	public void updateDialogStamina() {
		txDialogStamina.text = DB.instance.CurrentStamina + " / 5";
	}

	/// <summary>
	/// Back-key handling: closes the dialog if it is open. false means nothing was consumed.
	/// </summary>
	public bool IsBackWork() {
		if (dialog.activeSelf) {
			dialog.SetActive(false);
			return true;
		}
		return false;
	}
}
