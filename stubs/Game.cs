// Stand-in for the game's own classes: its card choice with four cards, their stats and their text.
using UnityEngine;

public class CardChoice : MonoBehaviour
{
    public static CardChoice instance;
    public CardInfo[] cards;

    void Awake()
    {
        instance = this;
        cards =
        [
            Card("Chase", Stat("+30%", "Health")),
            Card("Echo", Stat("+1", "Block Echo"), Stat("+0.25s", "Block Cooldown")),
            Card("Homing", Stat("Yes", "Homing"), Stat("Yes", "Seeks Target"), Stat("+0.25s", "Reload Time")),
            Card("Toxic Cloud", Stat("Yes", "Toxic Cloud")),
        ];
        var homingGun = cards[2].GetComponent<Gun>();
        homingGun.gravity = .5f;
        homingGun.projectileSpeed = .7f;
        var projectile = new GameObject("Homing Projectile");
        projectile.AddComponent<Homing>().amount = 350;
        homingGun.objectsToSpawn = [new ObjectsToSpawn { AddToProjectile = projectile }];
        cards[3].GetComponent<Gun>().damage = .75f;
    }

    static CardInfo Card(string name, params CardInfoStat[] stats)
    {
        var card = new GameObject(name);
        card.AddComponent<CharacterStatModifiers>();
        card.AddComponent<Block>();
        card.AddComponent<Gun>();
        var info = card.AddComponent<CardInfo>();
        info.cardName = name;
        info.cardStats = stats;
        return info;
    }

    static CardInfoStat Stat(string amount, string stat) => new CardInfoStat { amount = amount, stat = stat };
}

public class CardInfo : MonoBehaviour { public string cardName; public CardInfoStat[] cardStats; public bool allowMultiple = true; }

public class CardInfoStat
{
    public enum SimpleAmount { notAssigned, lower }
    public bool positive;
    public string amount, stat;
    public SimpleAmount simepleAmount;
}

public class CharacterStatModifiers : MonoBehaviour { public float health = 1; }
public class Block : MonoBehaviour { public float cdAdd; }
public class ObjectsToSpawn { public GameObject AddToProjectile; }
public class Homing : MonoBehaviour { public float amount; }

public class Gun : MonoBehaviour
{
    public float damage = 1, reloadTimeAdd, gravity = 1, projectileSpeed = 1;
    public ObjectsToSpawn[] objectsToSpawn = [];
}
