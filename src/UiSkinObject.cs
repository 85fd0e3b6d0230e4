/*
 * One entry in the skin window. On each enable it reads whether its id is unlocked and styles
 * itself. Equipping clears every entry's marker through the skin window, then equips the knight,
 * records equippedSkin and shows this entry's marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSkinObject : MonoBehaviour {
	
	public Button equipButton;
	public int id;
	public Image equipped;
	public bool unlocked;
	public Text title;
	public Image showcase;
	public string name;
	public Slider progressBar;
	public Text progressValue;
	public int progressDone;

	// Use this for initialization
	void Start () {
		// The listener is added once in Start, so enable/disable cycles don't duplicate it.
		equipButton.onClick.AddListener(() => equip());
	}
	
	void OnEnable ()
	{
		unlocked = Singleton<MainManager>.Instance.unlockedSkins.Contains(id);
		Debug.Log("HEJ");
		initSkinUI();
	}

	public void initSkin()
	{
		
	
	}

	public void initSkinUI()
	{
		if (unlocked)
		{
			title.color = Color.white;
			title.text = name;
			if (id == 3)
			{
				showcase.color = new Color(0,0,0,1);
			}
			else
			{
				showcase.color = new Color(1,1,1,1);
			}
			equipButton.enabled = true;
			progressBar.gameObject.SetActive(false);
			progressBar.value = Singleton<MainManager>.Instance.totalArchersKilled;
		}
		else
		{
			title.color = Color.gray;
			title.text = "LOCKED";
			showcase.color = new Color(0,0,0,0.22f);
			equipButton.enabled = false;
			progressBar.gameObject.SetActive(true);
			// For locked skins progressDone serves as the goal: progress 50 of 200 shows 25.0%.
			progressBar.maxValue = progressDone;
			var progress = Singleton<MainManager>.Instance.getSkinProgress(id);
			progressBar.value = progress;
			var percent = (float)progress/progressDone * 100;
			progressValue.text = percent.ToString("F1") + "%";
		}
		
		// The equipped entry re-equips itself whenever it is styled, which keeps the marker in
		// sync.
		if (Singleton<MainManager>.Instance.equippedSkin == id)
		{
			equip();
		}
	}

	private void equip()
	{
		// Locked entries don't equip; only the log line runs.
		if (unlocked)
		{
			Singleton<UIManager>.Instance.skinWindow.unequipAll();
			Singleton<MainManager>.Instance.knight.equipSkin(id);
			Singleton<MainManager>.Instance.equippedSkin = id;
			equipped.gameObject.SetActive(true);
		}
		Debug.Log("EQUIPPING SKIN:    " + id);
	}

	public void unequip()
	{
		equipped.gameObject.SetActive(false);
	}

	public void refreshSkins()
	{
		if (Singleton<MainManager>.Instance.equippedSkin == id)
		{
			equip();
		}
		else
		{
			unequip();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
