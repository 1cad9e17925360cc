/*
 * Switches four cards, found by name, between two modes chosen by one config flag. When the flag
 * is true, their gameplay values stay as Reset writes them and their stat text is edited; when
 * false, their stat text is restored and their gameplay values are changed. Start captures the
 * cards and copies of their stat lists, then applies the current mode. The settings toggle and a
 * host-to-client RPC sent after the handshake both reapply it, and every switch runs Reset first.
 */
using System.Linq;
using System.Collections.Generic;
using BepInEx;
using UnityEngine;
using HarmonyLib;
using UnboundLib;
using UnboundLib.Utils.UI;
using BepInEx.Configuration;
using System;
using UnityEngine.Events;
using System.Reflection;
using TMPro;
using UnboundLib.Utils;
using UnboundLib.Networking;
using Photon.Pun;

namespace Vanilla_Card_Patch
{
    // These are the mods required for our mod to work
    [BepInDependency("com.willis.rounds.unbound")]
    // Declares our mod to Bepin
    [BepInPlugin(ModId, ModName, Version)]
    // The game our mod is associated with
    [BepInProcess("Rounds.exe")]
    public class Main : BaseUnityPlugin
    {
        private const string ModId = "root.patch.vanilla.cardStats";
        private const string ModName = "Vanilla Card Patch";
        public const string Version = "0.0.0";

        /// <summary>
        /// Static because static SyncSettings reads and writes it; it is only bound in Start, so it
        /// is null before then.
        /// </summary>
        public static ConfigEntry<bool> Vanilla;
        /// <summary>
        /// True only between Start and the first Reset call, telling Reset that the cards are still
        /// unmodified and there is nothing to restore.
        /// </summary>
        bool first;

        void Awake()
        {
            var harmony = new Harmony(ModId);
            harmony.PatchAll();
        }
        private void OnHandShakeCompleted()
        {
            // Only the host broadcasts, so every other client takes the host's setting instead of
            // its own.
            if (PhotonNetwork.IsMasterClient)
            {
                NetworkingManager.RPC_Others(typeof(Main), "SyncSettings", Vanilla.Value);
            }
        }
        /// <summary>
        /// Called on the other clients by name through RPC_Others; it depends on instance having
        /// been set in Start.
        /// </summary>
        [UnboundRPC]
        static void SyncSettings(bool HostVanilla)
        {
            Vanilla.Value = HostVanilla;
            if (Vanilla.Value) instance.Text();
            else instance.Stats();
        }
        void Start()
        {
            instance = this;
            // The default is false, so a fresh config starts in the modified-stats mode.
            Vanilla = Config.Bind(ModId, "Vanilla_States", false, "Use original stats and update card text acordinly");

            Unbound.RegisterMenu("Vanilla Card Patch Settings", () => { }, NewGUI, null, true);

            // Names are compared in lower case; FirstOrDefault yields null for a missing card, and
            // the GetComponent calls below would then throw.
            Chase = CardChoice.instance.cards.FirstOrDefault(c => c.cardName.ToLower() == "chase");
            Echo = CardChoice.instance.cards.FirstOrDefault(c => c.cardName.ToLower() == "echo");
            Homing = CardChoice.instance.cards.FirstOrDefault(c => c.cardName.ToLower() == "homing");
            Toxic = CardChoice.instance.cards.FirstOrDefault(c => c.cardName.ToLower() == "toxic cloud");

            // ToList copies the arrays before any mode is applied, so Reset can bring back the
            // unmodified stat lines after Text replaces them.
            ChaseStatsBackup = Chase.GetComponent<CardInfo>().cardStats.ToList();
            EchoStatsBackup = Echo.GetComponent<CardInfo>().cardStats.ToList();
            HomingStatsBackup = Homing.GetComponent<CardInfo>().cardStats.ToList();
            ToxicStatsBackup = Toxic.GetComponent<CardInfo>().cardStats.ToList();

            Unbound.RegisterHandshake(ModId, OnHandShakeCompleted);
            // Set right before the first mode is applied, so that call's Reset leaves the cards
            // untouched.
            first = true;

            if (Vanilla.Value) Text();
            else Stats();
        }
        public static Main instance { get; private set; }
        CardInfo Chase;
        CardInfo Echo;
        CardInfo Homing;
        CardInfo Toxic;
        List<CardInfoStat> ChaseStatsBackup;
        List<CardInfoStat> EchoStatsBackup;
        List<CardInfoStat> HomingStatsBackup;
        List<CardInfoStat> ToxicStatsBackup;

        /// <summary>
        /// Changes only the stat lines shown on the cards.
        /// </summary>
        private void Text()
        {
            Reset();

            // Chase shows no stat lines; Echo keeps only its first line, read from the array Reset
            // has just restored.
            Chase.GetComponent<CardInfo>().cardStats = new CardInfoStat[0];
            Echo.GetComponent<CardInfo>().cardStats = new CardInfoStat[]
            {
                Echo.GetComponent<CardInfo>().cardStats[0]
            };
            List<CardInfoStat> newStats = Homing.GetComponent<CardInfo>().cardStats.ToList();
            // Drops the third line, so Homing needs at least three stat entries, then appends two
            // negative lines.
            newStats.RemoveAt(2);
            newStats.Add(new CardInfoStat()
            {
                positive = false,
                amount = "-30%",
                stat = "Bullet Speed",
                simepleAmount = CardInfoStat.SimpleAmount.notAssigned
            });
            newStats.Add(new CardInfoStat()
            {
                positive = false,
                amount = "-50%",
                stat = "Bullet Gravity",
                simepleAmount = CardInfoStat.SimpleAmount.notAssigned
            });
            Homing.GetComponent<CardInfo>().cardStats = newStats.ToArray();

            List<CardInfoStat> ToxicStats = Toxic.GetComponent<CardInfo>().cardStats.ToList();
            ToxicStats.Add(new CardInfoStat()
            {
                positive = false,
                amount = "-25%",
                stat = "Damage",
                simepleAmount = CardInfoStat.SimpleAmount.lower
            });
            Toxic.GetComponent<CardInfo>().cardStats = ToxicStats.ToArray();
        }
        /// <summary>
        /// Stat text is restored through Reset, then gameplay fields are overwritten; Homing also
        /// stops allowing multiple copies.
        /// </summary>
        private void Stats()
        {
            Reset();
            
            Chase.GetComponent<CharacterStatModifiers>().health = 1.3f;
            Echo.GetComponent<Block>().cdAdd = 0.25f;
            Homing.GetComponent<Gun>().reloadTimeAdd = 0.25f;
            Homing.GetComponent<Gun>().gravity = 1f;
            Homing.GetComponent<Gun>().projectileSpeed = 1f;
            // Homing here is the projectile component type, reached through the first spawned
            // object, not the card field.
            Homing.GetComponent<Gun>().objectsToSpawn[0].AddToProjectile.GetComponent<Homing>().amount = 550f;
            Homing.GetComponent<CardInfo>().allowMultiple = false;
            Toxic.GetComponent<Gun>().damage = 1;
        }
        private void Reset()
        {
            // The first call only clears the flag; each later call restores fields and stat arrays
            // before a mode reapplies its changes.
            if (first) first = false;
            else
            {
                // These are exactly the fields Stats overwrites, so each switch starts from the
                // same baseline.
                Chase.GetComponent<CharacterStatModifiers>().health = 1;
                Echo.GetComponent<Block>().cdAdd = 0;
                Homing.GetComponent<Gun>().reloadTimeAdd = 0;
                Homing.GetComponent<Gun>().gravity = .5f;
                Homing.GetComponent<Gun>().projectileSpeed = .7f;
                Homing.GetComponent<Gun>().objectsToSpawn[0].AddToProjectile.GetComponent<Homing>().amount = 350;
                Homing.GetComponent<CardInfo>().allowMultiple = true;
                Toxic.GetComponent<Gun>().damage = 0.75f;

                // ToArray gives each card a fresh array, so Text's edits never alter the backups.
                Chase.GetComponent<CardInfo>().cardStats = ChaseStatsBackup.ToArray();
                Echo.GetComponent<CardInfo>().cardStats = EchoStatsBackup.ToArray();
                Homing.GetComponent<CardInfo>().cardStats = HomingStatsBackup.ToArray();
                Toxic.GetComponent<CardInfo>().cardStats = ToxicStatsBackup.ToArray();

                // After two frames, reads the private cardObjectsInCategory dictionary and, by
                // reflection, calls private static SetupCardVisuals for every card in the Vanilla
                // category, so the menu previews show the current stat text.
                Unbound.Instance.ExecuteAfterFrames(2, () =>
                {
                    var cards = (Dictionary<string, List<GameObject>>)ExtensionMethods.GetFieldValue(ToggleCardsMenuHandler.instance, "cardObjectsInCategory");
                    List<GameObject> vanillacards = cards["Vanilla"];
                    MethodInfo SetupCardVisuals = typeof(ToggleCardsMenuHandler).GetMethod("SetupCardVisuals", BindingFlags.NonPublic | BindingFlags.Static);
                    vanillacards.ForEach(c =>
                    {
                        // Removes the card object's third child, then rebuilds visuals from the
                        // CardInfo found under the object's name in CardManager.cards.
                        Destroy(c.transform.GetChild(2).gameObject);
                        SetupCardVisuals.Invoke(null, new object[] { CardManager.cards[c.name].cardInfo, c });
                    });
                });
            }

        }
        /// <summary>
        /// Builds the settings page registered in Start: a header and one toggle.
        /// </summary>
        private void NewGUI(GameObject menu)
        {
            MenuHandler.CreateText("Vanilla Card Patch Settings", menu, out TextMeshProUGUI Header, 60);
            List<GameObject> toggles = new List<GameObject>();
            // The callback saves the choice, reapplies the mode at once, and colours the label
            // green for original stats and red for modified.
            toggles.Add(MenuHandler.CreateToggle(Vanilla.Value, "Use Original Stats", menu, delegate (bool value)
            {
                Vanilla.Value = value;
                if (Vanilla.Value) Text();
                else Stats();
                // toggles[0] is this toggle itself, added once CreateToggle returns, which lets
                // the callback reach its own label.
                if (toggles[0] != null)
                    toggles[0].GetComponentInChildren<TextMeshProUGUI>().color = Vanilla.Value ? Color.green : Color.red;
            }, 50, false, (Vanilla.Value) ? Color.green : Color.red));
        }
    }
}
