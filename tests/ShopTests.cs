/*
 * Drives the character shop through swipes and the Apply button. Apply buys a locked character
 * when the crystals cover its price, selects one that is already owned, and saves each purchase
 * under a CharacterPreset_ key. Auto-upgrade runs the same steps by itself on timers, keeping
 * input off until it is done.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

public class ShopTests
{
    /// <summary>
    /// The material of a character model in the shop, used to tell its locked look from its owned
    /// look.
    /// </summary>
    static Material Look(string model) => Scene.Find(model).GetComponent<Renderer>().material;
    static void Swipe(string way) => Program.Run("swipe", way);

    [Fact]
    public void TheShopBuysALockedCharacterWhenAffordableAndSelectsAnUnlockedOne()
    {
        Load("TutorialDone=1", "PlayerCrystals=150");
        Click("Skins");
        Assert.True(Shown("CharacterSelector") && !Shown("MainMenu"));
        Assert.Equal("White", Text("CharacterName"));
        Assert.False(Shown("PriceBox"));
        Swipe("left");
        Assert.Equal(("Red", "100"), (Text("CharacterName"), Text("Price")));
        Assert.True(Shown("PriceBox"));
        Assert.Equal(CharacterManager.Instance.m_LockedMaterial, Look("ArrowRed(Clone)"));
        Swipe("left");
        // Applying on Blue changes nothing here: the crystals stay at 150 and Blue stays locked.
        Click("Apply");
        Assert.Equal(("150", "0"), (Saved("PlayerCrystals"), PlayerPrefs.GetInt("CharacterPreset_Blue").ToString()));
        Swipe("right");
        // Red costs 100, so 150 - 100 = 50 remain, the choir plays once and -100 is announced.
        Click("Apply");
        Frames(1);
        Assert.Equal(("50", "1"), (Saved("PlayerCrystals"), Saved("CharacterPreset_Red")));
        Assert.Equal((1, "-100"), (Scene.Find("Choir").GetComponent<AudioSource>().playCount, Text("CrystalAnnouncer")));
        Assert.Equal("Red", Look("ArrowRed(Clone)").name);
        Assert.Equal("Red", P.m_ArrowGo.GetComponent<Renderer>().material.name);
        Assert.True(Shown("CharacterSelector"));
        // Applying an owned character saves it as the last used, and the menu returns a frame
        // later.
        Click("Apply");
        Assert.Equal("Red", Saved("LastUsedCharacter"));
        Frames(1);
        Assert.True(Shown("MainMenu") && !Shown("CharacterSelector"));
        Click("Skins");
        Frames(1);
        Assert.Equal("Red", Text("CharacterName"));
        Click("Back");
        Frames(1);
        Assert.True(Shown("MainMenu") && !Shown("CharacterSelector"));
    }

    [Fact]
    public void TheSkinsBadgeShowsWhileALockedCharacterIsAffordable()
    {
        // 99 crystals is one short of Red's price of 100, so neither the badge nor auto-upgrade
        // shows; at 100 the badge appears.
        Load("TutorialDone=1", "PlayerCrystals=99");
        Assert.False(Shown("Badge") || Shown("AutoUpgrade"));
        Load("TutorialDone=1", "PlayerCrystals=100");
        Assert.True(Shown("Badge"));
    }

    [Fact]
    public void AutoUpgradeScrollsTheShopToTheAffordableCharacterBuysAndAppliesIt()
    {
        // 120 crystals buy Red at 100 and leave 20.
        Load("TutorialDone=1", "PlayerCrystals=120");
        Click("AutoUpgrade");
        var skins = Scene.Find("Skins").GetComponent<Animator>();
        Assert.True(skins.enabled);
        Assert.Equal("Pressed", skins.lastTrigger);
        // Once auto-upgrade has started, Start no longer accepts a click.
        Assert.False(Scene.Click("Start"));
        // The shop is open by 0.9 seconds; by 1.7 the purchase is done with input still off; by
        // 4.2 Red is applied, input is back and the menu shows again.
        Seconds(0.9f);
        Assert.True(Shown("CharacterSelector"));
        Seconds(0.8f);
        Assert.Equal(("Red", "20"), (Text("CharacterName"), Saved("PlayerCrystals")));
        Assert.False(EventSystem.current.enabled);
        Seconds(2.5f);
        Assert.Equal("Red", Saved("LastUsedCharacter"));
        Assert.True(EventSystem.current.enabled && !skins.enabled);
        Assert.True(Shown("MainMenu") && !Shown("AutoUpgrade"));
    }
}
