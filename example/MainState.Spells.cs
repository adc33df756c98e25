using UnityEngine;
using static Build;

/// <summary>The level's spells: what each item gives a spell, the player's spell pool and the fire door.</summary>
public static partial class Scenes
{
    /// <summary>Element, path, shots, seconds between shots, speed and lifetime of each item's spell part.</summary>
    static readonly (Item.ItemType type, DamageType element, TrajectoryCalculator.Trajectories path, int shots, float interval, float speed, float lifeTime)[] itemSpells =
    {
        (Item.ItemType.CyclopsEye, DamageType.fire, TrajectoryCalculator.Trajectories.straight, 1, 0.5f, 5, 0.5f),
        (Item.ItemType.BasiliskHead, DamageType.dark, TrajectoryCalculator.Trajectories.sine, 2, 0.5f, 6, 0.5f),
        (Item.ItemType.MinotaurHoof, DamageType.earth, TrajectoryCalculator.Trajectories.zigZag, 3, 0.5f, 4, 0.5f),
        (Item.ItemType.FrogLeg, DamageType.water, TrajectoryCalculator.Trajectories.upDown, 2, 0.75f, 5, 0.4f),
        (Item.ItemType.MagmaBloom, DamageType.fire, TrajectoryCalculator.Trajectories.meteorite, 1, 1f, 7, 0.3f),
        (Item.ItemType.MoonGrass, DamageType.holy, TrajectoryCalculator.Trajectories.sine, 1, 0.5f, 5, 0.3f),
        (Item.ItemType.RedBerry, DamageType.air, TrajectoryCalculator.Trajectories.straight, 2, 0.5f, 8, 0.2f),
    };

    static void Spells(GameObject player, ItemAssets assets)
    {
        foreach (var s in itemSpells)
            assets.Get<GameObject>(s.type.ToString()).GetComponent<ItemProperties>().Set("m_damageType", s.element).Set("m_trajectory", s.path)
                .Set("m_nrOfShots", s.shots).Set("m_timeBetweenShots", s.interval).Set("m_flightSpeed", s.speed).Set("m_lifeTime", s.lifeTime);

        GameObject prefab = SpellPrefab("PlayerSpell");
        GameObject spell = prefab.transform.Find("Spell").gameObject;
        spell.Add<SpellComponent>().Set("m_trajectoryCalc", spell.GetComponent<TrajectoryCalculator>()).Set("m_particleSystem", spell.GetComponent<ParticleSystem>());
        GameObject pool = Obj("SpellPool");
        pool.Add<spellPool>().Set("spell", prefab);
        player.GetComponent<Player>().Set("m_spellPool", pool);

        GameObject door = Box("FireDoor", -6, 1.5f, 1, 3, "Terrain");
        door.WithSprite("fire_door");
        door.Add<Door>().Set("mechanic", 1).Set("element", DamageType.fire);
    }

    /// <summary>
    /// A pooled spell: Spell flies (path, particles, sprite, collider, body), SpellTrail holds the
    /// trail pieces, SpellDestruction shows the spell's end and hands it back to its pool.
    /// </summary>
    static GameObject SpellPrefab(string name)
    {
        GameObject root = Obj(name, prefabs);
        GameObject spell = Obj("Spell", root.transform, layer: "SpellCollision", active: false);
        spell.Add<TrajectoryCalculator>();
        spell.Add<ParticleSystem>();
        spell.WithSprite("spell");
        spell.Add<CircleCollider2D>().radius = 0.2f;
        spell.Add<Rigidbody2D>().isKinematic = true;
        GameObject trail = Obj("SpellTrail", root.transform, active: false);
        for (int i = 0; i < 3; i++) Obj("Trail" + (i + 1), trail.transform).WithSprite("spell_trail");
        GameObject end = Obj("SpellDestruction", root.transform, active: false);
        end.WithSprite("spell_destruction");
        end.Add<SpellTimer>().Set("timer", 0.3f);
        return root;
    }
}
