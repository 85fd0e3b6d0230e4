/*
 * Runs a character selection screen. When the selected item changes, it looks up that item's skin
 * by index, decides whether the skin is used, bought or unlocked, and shows the matching one of
 * three action panels. Starting the game works only for an unlocked skin: it equips the skin,
 * restarts the run through the spawn manager and hides the screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharSelectScr : MonoBehaviour
{
    public enum CharActionState { buy, use, unlock }
    public List<string> characters;

    public UIcharBuy charActionBUY;
    public UIcharUse charActionUSE;
    public UIcharUnlock charActionUNLOCK;

    public CharActionState charActionState;
    private CharActionState prevCharState;

    public UICharacterSelectScroll scrollChars;

    /// <summary>
    /// Set from outside. Update compares it by reference with prevSelCharSkin to spot a new
    /// selection.
    /// </summary>
    public UICharSelectItem selectedChar;
    public UICharSelectItem prevSelCharSkin;
    public Skin selCharSkin;

    public List<KeyValuePair<string, int>> skinCosts = new List<KeyValuePair<string, int>>();

    void Start()
    {
        
    }

    void OnEnable()
    {
        
    }

    void Update()
    {
        // The state check runs once per change of selection, not every frame. A null selection
        // does nothing.
        if (selectedChar != null && prevSelCharSkin != selectedChar)
        {

            // The item's index is both the position in skinCollection and the skin id looked up in
            // unlockedSkins.
            selCharSkin = MainManager.Instance.skinCollection.ElementAt(selectedChar.index);
            checkCharState();
            prevSelCharSkin = selectedChar;
        }

    }

    public void checkCharState() // CALLED IN update initially
    {
        // Ownership is checked first, so an unlocked buyable skin still gets the use panel. Every
        // unlock factor other than buyable ends in unlock.
        if(Singleton<MainManager>.Instance.unlockedSkins.Contains(selectedChar.index))
        {
            charActionState = CharActionState.use;
        }
        else if(selCharSkin.howToGetIt == Skin.UnlockFactor.buyable)
        {
            charActionState = CharActionState.buy;
        }else if (selCharSkin.howToGetIt == Skin.UnlockFactor.unlockable)
        {
            charActionState = CharActionState.unlock;
        }
        else
        {
            charActionState = CharActionState.unlock;
        }

        setCharAction(charActionState);
    }

    public void StartGame()
    {
        // Does nothing for a skin that is not unlocked. resetSpawn(false) respawns the knight and
        // rebuilds the level after the skin is equipped.
        if (Singleton<MainManager>.Instance.unlockedSkins.Contains(selectedChar.index))
        {
            //sets owned skin stuff
            Singleton<UIManager>.Instance.skinWindow.unequipAll();
            Singleton<MainManager>.Instance.knight.equipSkin(selectedChar.index);
            Singleton<MainManager>.Instance.equippedSkin = selectedChar.index;
            Singleton<SpawnManager>.Instance.resetSpawn(false);
            gameObject.SetActive(false);
        }
    }

    public void setCharacters(KeyValuePair<string, int> cost)
    {
        skinCosts.Add(cost);
        Debug.Log("SKINS IN COSTS " + skinCosts.Count());

    }

    public void setCharAction(CharActionState state)
    {
        // After any call exactly one panel is active, and it receives selCharSkin, so that skin
        // must already be set.
        if(state == CharActionState.buy)
        {
            charActionBUY.gameObject.SetActive(true);
            charActionUNLOCK.gameObject.SetActive(false);
            charActionUSE.gameObject.SetActive(false);
            charActionBUY.setUnlock(selCharSkin, string.Empty);

        }
        else if (state == CharActionState.unlock)
        {
            charActionBUY.gameObject.SetActive(false);
            charActionUNLOCK.gameObject.SetActive(true);
            charActionUSE.gameObject.SetActive(false);
            charActionUNLOCK.setUnlock(selCharSkin);

        }
        else
        {
            charActionBUY.gameObject.SetActive(false);
            charActionUNLOCK.gameObject.SetActive(false);
            charActionUSE.gameObject.SetActive(true);
            charActionUSE.setUnlock(selCharSkin);
        }
        
    }

    public void Endgame(string succ)
    {
        Application.Quit();
    }

}
