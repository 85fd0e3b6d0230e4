/*
 * Panel for skins unlocked by reaching a goal. It shows the player's progress from MainManager as
 * a bar and a "done/goal" label, with fixed texts for skins 2, 3 and 8.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIcharUnlock : MonoBehaviour
{
	public bool unlocked;
	public Text infoText;
	public Slider progressBar;
	public Text progressValue;
	public int progressDone;
	public Text titleText;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setUnlock(Skin skin)
	{
		progressDone = Singleton<MainManager>.Instance.getSkinProgress(skin.id);
		// The bar divides by goal + 1: 50 done toward a goal of 100 gives 50/101, about 0.495,
		// while the label reads 50/100.
		progressBar.value = (float) progressDone / (skin.goalToUnlock+1);
		infoText.text = skin.description + " " + skin.unlockDescription;
		progressValue.text = progressDone + "/"  + skin.goalToUnlock;
		titleText.text = skin.skinName;
		if (skin.id == 3)
		{
			titleText.text = "暗影领主";
			infoText.text = "我什么都看不见。解决100个敌人来解锁这个皮肤。";
		}else if (skin.id == 2)
		{
			titleText.text = "维京人";
			infoText.text = "奔跑超过5 000米即可解锁这个皮肤。";
			
		}
		// This check is separate from the chain above, so skin 8 keeps the skin's own title.
		if (skin.id == 8)
		{
			infoText.text = "绿色并且易怒！在兽人丛林中获得1500分来解锁这个皮肤。";
		}
	}
}
