// Stand-in for UnboundLib, the mod library: menus, handshakes, frame delays, RPCs and the card-toggle menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnboundLib.Utils;
using UnboundLib.Utils.UI;
using UnityEngine;
using UnityEngine.Events;

namespace UnboundLib
{
    public class Unbound : MonoBehaviour
    {
        public static Unbound Instance { get; private set; }
        public readonly Dictionary<string, GameObject> menus = [];
        readonly List<Action> handshakes = [];
        readonly List<(int frame, Action action)> delayed = [];
        int frame;

        void Awake()
        {
            Instance = this;
            CardManager.cards = CardChoice.instance.cards.ToDictionary(c => c.cardName, c => new Card { cardInfo = c });
            ToggleCardsMenuHandler.instance = new ToggleCardsMenuHandler();
        }

        public static void RegisterMenu(string name, UnityAction buttonAction, Action<GameObject> guiAction, GameObject parent, bool showInPauseMenu) =>
            guiAction(Instance.menus[name] = new GameObject(name));

        public static void RegisterHandshake(string modId, Action callback) => Instance.handshakes.Add(callback);

        /// <summary>
        /// The action runs only when Update is called by hand and the counter reaches frame plus
        /// frames; UnboundLib waits out real game frames.
        /// </summary>
        public void ExecuteAfterFrames(int frames, Action action) => delayed.Add((frame + frames, action));

        public void Update()
        {
            frame++;
            delayed.FindAll(d => d.frame == frame).ForEach(d => d.action());
        }

        public void OnJoinedRoom() => handshakes.ForEach(h => h());
    }

    public static class ExtensionMethods
    {
        public static object GetFieldValue(object obj, string name) =>
            obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
    }
}

namespace UnboundLib.Networking
{
    public class UnboundRPC : Attribute { }

    public static class NetworkingManager
    {
        public static readonly List<(string method, object[] args)> sent = [];

        /// <summary>
        /// The call is only recorded in sent; UnboundLib sends it to the other players in the room.
        /// </summary>
        public static void RPC_Others(Type type, string method, params object[] args) => sent.Add((method, args));

        public static void Receive(Type type, string method, params object[] args) =>
            type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == method && m.IsDefined(typeof(UnboundRPC))).Invoke(null, args);
    }
}

namespace UnboundLib.Utils
{
    public class Card { public CardInfo cardInfo; }
    public static class CardManager { public static Dictionary<string, Card> cards; }
}

namespace UnboundLib.Utils.UI
{
    public static class MenuHandler
    {
        public static void CreateText(string text, GameObject parent, out TextMeshProUGUI uiText, int fontSize)
        {
            var textObject = new GameObject(text);
            textObject.transform.SetParent(parent.transform);
            (uiText = textObject.AddComponent<TextMeshProUGUI>()).text = text;
        }

        public static GameObject CreateToggle(bool value, string text, GameObject parent, UnityAction<bool> onValueChangedAction, int fontSize, bool forceUpper, Color color)
        {
            var toggleObject = new GameObject(text);
            toggleObject.transform.SetParent(parent.transform);
            var toggle = toggleObject.AddComponent<UnityEngine.UI.Toggle>();
            toggle.isOn = value;
            toggle.onValueChanged = onValueChangedAction;
            CreateText(text, toggleObject, out var label, fontSize);
            label.color = color;
            return toggleObject;
        }
    }

    public class ToggleCardsMenuHandler
    {
        public static ToggleCardsMenuHandler instance;
        readonly Dictionary<string, List<GameObject>> cardObjectsInCategory = [];

        internal ToggleCardsMenuHandler()
        {
            cardObjectsInCategory["Vanilla"] = CardChoice.instance.cards.Select(card =>
            {
                var preview = new GameObject(card.cardName);
                foreach (var part in new[] { "Frame", "Button" })
                    new GameObject(part).transform.SetParent(preview.transform);
                SetupCardVisuals(card, preview);
                return preview;
            }).ToList();
        }

        static void SetupCardVisuals(CardInfo card, GameObject cardObject) =>
            MenuHandler.CreateText(card.cardName + ": " + string.Join(", ", card.cardStats.Select(s => s.amount + " " + s.stat)), cardObject, out _, 0);
    }
}
