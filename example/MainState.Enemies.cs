using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The arena, from right to left: a melee frog at x -12, a melee brute at -20, a caster at -32,
/// a patrolling guard on a ledge from -44 to -36, and three showcase slots from -50 to -56.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Enemies fills this before it builds any enemy. Every enemy's StatusEffectManagement gets
    /// this same list, and Enemy reads its first entry as the normal state, so Normal must stay
    /// first.
    /// </summary>
    static List<StatusEffectData> effects;
    /// <summary>
    /// Enemy looks materials up by name here. A name dropped from the list below throws
    /// KeyNotFoundException while an enemy is being built.
    /// </summary>
    static readonly Dictionary<string, Material> looks = new Dictionary<string, Material>();

    static void Enemies()
    {
        // The status effect assets, as the editor saves them (OnValidate sets their flags).
        effects = new List<StatusEffectData>
        {
            Effect(StatusEffect.Normal, 1),
            Effect(StatusEffect.Burn, 3).Set("damagePerTick", 1f).Set("tickDuration", 1f),
            Effect(StatusEffect.Poison, 4).Set("damagePerTick", 1f).Set("tickDuration", 2f),
            Effect(StatusEffect.Slow, 2).Set("slowValue", 1f),
            Effect(StatusEffect.Paralyzed, 2),
            Effect(StatusEffect.Spellbound, 2),
        };
        foreach (string look in new[] { "Original", "Disolve", "Burned", "Paralyzed", "Poison", "Spellbound", "SlowedSnow", "SlowedWind" })
            looks[look] = new Material(look);

        // This one hitbox sits under the inactive prefab holder and is the melee prefab of every
        // enemy.
        GameObject hitbox = Box("MeleeHitbox", 0, 0, 1, 1, trigger: true, tag: "Attack", parent: prefabs);
        hitbox.Add<SpriteRenderer>();
        // Builds the pool in the scene and returns its spell prefab. Every enemy uses that prefab
        // as both spellLeft and spellRight.
        GameObject spell = EnemySpellPool();
        // All enemies share this list, and Enemy gives each loot table its own copy.
        var loot = new List<LootData>
        {
            Entry<LootData>(Rarity.Common, Spawner(prefabs, "FrogLegLoot", Item.ItemType.FrogLeg, 1)),
            Entry<LootData>(Rarity.Uncommon, Spawner(prefabs, "MoonGrassLoot", Item.ItemType.MoonGrass, 1)),
            Entry<LootData>(Rarity.Rare, Spawner(prefabs, "MagmaBloomLoot", Item.ItemType.MagmaBloom, 1)),
        };

        GameObject frog = Enemy("Frog", null, -12, MonsterType.Frog, EnemyType.Melee, hitbox, spell, loot, 5, 1.5f);
        frog.GetComponent<BlackBoard>().Set("_hasResistances", true).Set("_resistingDark", true).Set("_resistanceDark", 100);
        GameObject brute = Enemy("Brute", null, -20, MonsterType.Default, EnemyType.Melee, hitbox, spell, loot, 5, 1.5f);
        GameObject caster = Enemy("Caster", null, -32, MonsterType.Default, EnemyType.Ranged, hitbox, spell, loot, 8, 7);
        // Overrides the board type 1 that Enemy sets, so it must come after the Enemy call.
        caster.GetComponent<BlackBoard>().Set("_boardType", 0).Set("_minDistanceToPlayer", 2.5f);

        // The ledge spans x -44 to -36 with its top at y 2.5. The wall stands on its right end,
        // from x -36.5 to -36 and y 2.5 to 4.
        Box("PatrolLedge", -40, 2.25f, 8, 0.5f, "Terrain");
        Box("PatrolWall", -36.25f, 3.25f, 0.5f, 1.5f, "Terrain");
        // At y 3 and 1 high, the guard's bottom rests on the ledge top at 2.5. It is built by Box,
        // not Enemy, so it has no board, status effects or loot.
        GameObject guard = Box("Guard", -40, 3, 0.8f, 1, "Enemy", tag: "Enemy");
        guard.Add<Rigidbody2D>();
        guard.WithSprite("guard");
        guard.Add<MeleeBehaviour>();

        // At y 0.5, a spawned enemy 1 high stands on the ground top at 0.
        var slots = new List<GameObject> { Obj("Slot1", null, -50, 0.5f), Obj("Slot2", null, -53, 0.5f), Obj("Slot3", null, -56, 0.5f) };
        Obj("EnemyShowcase").Add<EnemyShowcase>().Set("minSpawn", 2).Set("maxSpawn", 4).Set("spawnList", slots).Set("table", new List<SpawnData>
        {
            Entry<SpawnData>(Rarity.Common, Enemy("BrutePrefab", prefabs, 0, MonsterType.Default, EnemyType.Melee, hitbox, spell, loot, 5, 1.5f)),
            Entry<SpawnData>(Rarity.Uncommon, Enemy("FrogPrefab", prefabs, 0, MonsterType.Frog, EnemyType.Melee, hitbox, spell, loot, 5, 1.5f)),
            Entry<SpawnData>(Rarity.Rare, Enemy("CasterPrefab", prefabs, 0, MonsterType.Default, EnemyType.Ranged, hitbox, spell, loot, 8, 7)),
        });
    }

    static StatusEffectData Effect(StatusEffect effect, float duration)
    {
        StatusEffectData data = ScriptableObject.CreateInstance<StatusEffectData>();
        data.name = effect.ToString();
        return data.Set("effect", effect).Set("effectDuration", duration);
    }

    /// <summary>A loot or spawn table entry: what it spawns, and how rare it is.</summary>
    static T Entry<T>(Rarity rarity, GameObject spawn) where T : ScriptableObject =>
        ScriptableObject.CreateInstance<T>().Set("rarity", rarity).Set("objToSpawn", spawn);

    /// <summary>An enemy with its board, AI, sight, status effects and loot; children 0 and 1 are its melee spawn points.</summary>
    static GameObject Enemy(string name, Transform parent, float x, MonsterType monster, EnemyType type, GameObject hitbox, GameObject spell,
        List<LootData> loot, float fieldOfView, float attackRange)
    {
        GameObject enemy = Box(name, x, 0.5f, 0.8f, 1, "Enemy", tag: "Enemy", parent: parent);
        // SpawnLeft and SpawnRight must be created first and in this order, to be children 0 and
        // 1. Any child added before them shifts their index.
        Obj("SpawnLeft", enemy.transform, -0.8f);
        Obj("SpawnRight", enemy.transform, 0.8f);
        enemy.Add<Rigidbody2D>();
        enemy.Add<Animator>();
        // The sprite name is the object name in lower case: "BrutePrefab" gives "bruteprefab".
        enemy.WithSprite(name.ToLower()).material = looks["Original"];
        ParticleSystem particles = enemy.Add<ParticleSystem>();
        enemy.Add<StatusEffectManagement>().Set("possibleStatusEffects", effects).Set("normal", effects[0]);
        enemy.Add<BlackBoard>().Set("_boardType", 1).Set("_monsterType", monster).Set("_enemyType", type)
            .Set("_maxHealth", 3f).Set("_movementSpeed", 2f).Set("_attackCoolDown", 1f).Set("_jumpHeight", 1).Set("_jumpForce", 2f)
            .Set("_burnColor", Color.red).Set("_paralyzedColor", Color.yellow).Set("_poisonColor", Color.green).Set("_spellboundColor", Color.magenta).Set("_slowColor", Color.cyan)
            .Set("_originalMaterial", looks["Original"]).Set("_disolveMaterial", looks["Disolve"]).Set("_burnedMaterial", looks["Burned"])
            .Set("_paralyzedMaterial", looks["Paralyzed"]).Set("_poisonMaterial", looks["Poison"]).Set("_spellboundMaterial", looks["Spellbound"])
            .Set("_slowedSnowMaterial", looks["SlowedSnow"]).Set("_slowedWindMaterial", looks["SlowedWind"]);
        enemy.Add<BaseEnemyAi>().Set("spellLeft", spell).Set("spellRight", spell).Set("meleePrefab", hitbox)
            .Set("layer", (LayerMask)LayerMask.GetMask("Terrain")).Set("m_particleSystem", particles);
        Perception sight = enemy.Add<Perception>().Set("layerMask", (LayerMask)LayerMask.GetMask("Player", "Terrain"));
        sight.fieldOfView = fieldOfView;
        sight.attackRange = attackRange;
        // A copy, so each table is its own list rather than the shared loot list.
        LootTable table = enemy.Add<LootTable>().Set("table", new List<LootData>(loot));
        table.minSpawn = 1;
        table.maxSpawn = 2;
        return enemy;
    }

    /// <summary>The enemies' spell pool, with its spell prefab and a warning marker for each pooled spell.</summary>
    static GameObject EnemySpellPool()
    {
        GameObject prefab = SpellPrefab("EnemySpell");
        // SpellPrefab must give children named Spell and SpellDestruction. Find gives null for a
        // missing name, and reading .gameObject from it then throws.
        GameObject spell = prefab.transform.Find("Spell").gameObject;
        spell.tag = "Spell";
        spell.Add<EnemySpellScript>().Set("m_trajectoryCalc", spell.GetComponent<TrajectoryCalculator>()).Set("m_trajectory", TrajectoryCalculator.Trajectories.straight)
            .Set("m_spellTrail", prefab.transform.Find("SpellTrail")).Set("m_spellDestruction", prefab.transform.Find("SpellDestruction").gameObject);
        Obj("SpellWarning", prefab.transform, active: false);
        GameObject warning = Obj("SpellWarningUI", prefabs, ui: true);
        warning.Add<UnityEngine.UI.Image>();
        Obj("EnemySpellPool").Add<enemySpellPool>().Set("spell", prefab).Set("spellAmount", 10)
            .Set("m_spellWarningUI", warning).Set("m_spellWarningPool", Obj("SpellWarningPool", ui: true));
        return prefab;
    }
}
