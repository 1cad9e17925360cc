/*
 * xUnit tests that start the game through Host and check the plug-in's effect on the four cards:
 * their stats, card text, saved setting, toggle label colour, previews and host-to-client sync.
 * xUnit builds a fresh instance for each test, and the constructor deletes the setting file and
 * starts the game again, so each test begins with nothing saved. AssertMode compares the stats,
 * the homing card's allowMultiple and every card's text against one of two expected sets, chosen
 * by its original flag.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnboundLib;
using UnboundLib.Networking;
using UnityEngine;
using Vanilla_Card_Patch;
using Xunit;

public class PluginTests
{
    static readonly string[] RebalanceText =
        { "+30% Health", "+1 Block Echo, +0.25s Block Cooldown", "Yes Homing, Yes Seeks Target, +0.25s Reload Time", "Yes Toxic Cloud" };
    static readonly string[] OriginalText =
        { "", "+1 Block Echo", "Yes Homing, Yes Seeks Target, -30% Bullet Speed, -50% Bullet Gravity", "Yes Toxic Cloud, -25% Damage" };

    /// <summary>
    /// Reads the file that the config entry's Value setter writes; it throws FileNotFoundException
    /// if nothing has been saved yet.
    /// </summary>
    static string Saved => File.ReadAllText(Host.SettingFile);

    public PluginTests()
    {
        File.Delete(Host.SettingFile);
        Host.StartGame();
    }

    static void AssertMode(bool original)
    {
        var cards = CardChoice.instance.cards;
        var homingGun = cards[2].GetComponent<Gun>();
        float[] values =
        {
            cards[0].GetComponent<CharacterStatModifiers>().health, cards[1].GetComponent<Block>().cdAdd, homingGun.reloadTimeAdd, homingGun.gravity,
            homingGun.projectileSpeed, homingGun.objectsToSpawn[0].AddToProjectile.GetComponent<Homing>().amount, cards[3].GetComponent<Gun>().damage,
        };
        Assert.Equal(original ? new[] { 1, 0, 0, .5f, .7f, 350, .75f } : new[] { 1.3f, .25f, .25f, 1, 1, 550, 1 }, values);
        Assert.Equal(original, cards[2].allowMultiple);
        Assert.Equal(original ? OriginalText : RebalanceText, cards.Select(Host.Text));
    }

    [Fact]
    public void LoadingWithNoSavedSettingAppliesTheRebalance() => AssertMode(false);

    [Fact]
    public void LoadingWithOriginalStatsSavedRewritesTheText()
    {
        Host.Click();
        // The click saved True, so starting again must load original mode from the file alone,
        // with no further click.
        Host.StartGame();
        AssertMode(true);
    }

    [Fact]
    public void ToggleSwitchesBothWaysSavesAndColoursItsLabel()
    {
        Assert.Equal(Color.green, Host.Click().color);
        AssertMode(true);
        Assert.Equal("True", Saved);
        Assert.Equal(Color.red, Host.Click().color);
        AssertMode(false);
        Assert.Equal("False", Saved);
    }

    [Fact]
    public void PreviewsAreRebuiltTwoFramesAfterASwitch()
    {
        Host.Click();
        // One frame after the click the preview still shows the old text. Only the second Update
        // is expected to bring in the new text, and each preview must keep exactly three children
        // (Frame, Button and one label).
        Unbound.Instance.Update();
        Assert.Equal("Echo: " + RebalanceText[1], Host.Preview("Echo").GetComponentInChildren<TextMeshProUGUI>().text);
        Unbound.Instance.Update();
        foreach (var (card, text) in CardChoice.instance.cards.Zip(OriginalText))
        {
            var preview = Host.Preview(card.cardName);
            Assert.Equal(card.cardName + ": " + text, preview.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal(3, preview.transform.childCount);
        }
    }

    [Fact]
    public void HostSendsItsSettingAndAClientTakesIt()
    {
        // As master client, the join sends the current setting, which is False when nothing is
        // saved. As a client, it sends nothing.
        Assert.Equal(new[] { "SyncSettings(False)" }, Host.Join(true));
        Assert.Empty(Host.Join(false));
        NetworkingManager.Receive(typeof(Main), "SyncSettings", true);
        AssertMode(true);
        Assert.Equal("True", Saved);
    }
}
