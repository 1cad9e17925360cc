// The start: plays the host's part (the game, BepInEx, the player and the network) through the stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnboundLib;
using UnboundLib.Networking;
using UnboundLib.Utils.UI;
using UnityEngine;
using UnityEngine.UI;
using Vanilla_Card_Patch;

Host.StartGame();
PrintCards();
// Reads one command per line until input ends. Each matched case breaks and then reprints every
// card, while an unknown word prints the command list and skips the reprint through continue.
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ');
    switch (words[0])
    {
        case "click": Console.WriteLine("label: " + (Host.Click().color == Color.green ? "green" : "red")); break;
        case "frame": Unbound.Instance.Update(); break;
        case "host" or "join":
            var sent = Host.Join(words[0] == "host");
            Console.WriteLine(sent.Any() ? "sent " + string.Join(", ", sent) : "sent nothing");
            break;
        // Matches only when the last word parses as a bool, so 'sync true' passes true to
        // SyncSettings as if the host had sent it. A bare 'sync' tests the word 'sync' itself,
        // fails and falls to default.
        case "sync" when bool.TryParse(words[^1], out bool hostVanilla):
            NetworkingManager.Receive(typeof(Main), "SyncSettings", hostVanilla);
            break;
        default: Console.WriteLine("events: click, frame, host, join, sync true, sync false"); continue;
    }
    PrintCards();
}

static void PrintCards()
{
    foreach (var card in CardChoice.instance.cards)
    {
        var gun = card.GetComponent<Gun>();
        // Only a gun with something to spawn can carry Homing. Otherwise FirstOrDefault gives
        // null, the ?. keeps homing null, and the amount is left out of the line.
        var homing = gun.objectsToSpawn.FirstOrDefault()?.AddToProjectile.GetComponent<Homing>();
        Console.WriteLine($"{card.cardName}: health {card.GetComponent<CharacterStatModifiers>().health}, cdAdd {card.GetComponent<Block>().cdAdd}, " +
            $"reloadTimeAdd {gun.reloadTimeAdd}, gravity {gun.gravity}, projectileSpeed {gun.projectileSpeed}, {(homing != null ? $"homing amount {homing.amount}, " : "")}" +
            $"damage {gun.damage}, allowMultiple {card.allowMultiple}\n  text: {Host.Text(card)}\n  preview: {Host.Preview(card.cardName).GetComponentInChildren<TextMeshProUGUI>().text}");
    }
}

public static class Host
{
    public const string SettingFile = "root.patch.vanilla.cardStats.Vanilla_States.cfg";

    /// <summary>
    /// Order matters: adding a component runs its Awake at once, and Unbound's Awake reads
    /// CardChoice.instance.cards, so the game object must come first. A second call replaces
    /// CardChoice.instance and Unbound.Instance.
    /// </summary>
    public static void StartGame()
    {
        new GameObject("Game").AddComponent<CardChoice>();
        new GameObject("UnboundLib").AddComponent<Unbound>();
        new GameObject("BepInEx_Manager").AddComponent<Main>();
    }

    public static TextMeshProUGUI Click()
    {
        var toggle = Unbound.Instance.menus["Vanilla Card Patch Settings"].GetComponentInChildren<Toggle>();
        // Setting isOn fires onValueChanged, so this acts as a user click.
        toggle.isOn = !toggle.isOn;
        return toggle.gameObject.GetComponentInChildren<TextMeshProUGUI>();
    }

    public static string[] Join(bool asMaster)
    {
        PhotonNetwork.IsMasterClient = asMaster;
        // Cleared first so that the result holds only what this join's handshakes recorded.
        NetworkingManager.sent.Clear();
        Unbound.Instance.OnJoinedRoom();
        return NetworkingManager.sent.Select(s => $"{s.method}({string.Join(", ", s.args)})").ToArray();
    }

    public static string Text(CardInfo card) => string.Join(", ", card.cardStats.Select(s => s.amount + " " + s.stat));

    /// <summary>
    /// Reads the private cardObjectsInCategory field by reflection; First throws if no Vanilla
    /// preview has that name.
    /// </summary>
    public static GameObject Preview(string name) =>
        ((Dictionary<string, List<GameObject>>)ExtensionMethods.GetFieldValue(ToggleCardsMenuHandler.instance, "cardObjectsInCategory"))["Vanilla"].First(p => p.name == name);
}
