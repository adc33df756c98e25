/*
 * Holds one enemy's shared state so separate behaviour components can read and write it through
 * properties instead of referencing each other. Inspector fields set stats, resistances, effect
 * colors and materials. Awake fills in the runtime part: health from maxHealth, state Standby, the
 * Player-tagged object, the sprite's starting color, spawn points from child transforms and the
 * Rigidbody2D. After that, Perception writes sight and range flags each physics step, and
 * LootTable polls enemyState for Die.
 */
using UnityEngine;

/// <summary>
/// Adding this component also adds a Rigidbody2D and a StatusEffectManagement, so the
/// GetComponent&lt;Rigidbody2D&gt; call in Awake finds one. A SpriteRenderer is not added and must
/// already be present.
/// </summary>
[RequireComponent(typeof(Rigidbody2D),typeof(StatusEffectManagement))]
public class BlackBoard : MonoBehaviour
{
    //Getter
    //colors
    public Color burnColor { get { return _burnColor; } }
    public Color paralyzedColor { get { return _paralyzedColor; } }
    public Color poisonColor { get { return _poisonColor; } }
    public Color spellboundColor { get { return _spellboundColor; } }
    public Color slowColor { get { return _slowColor; } }
    //vars
    public GameObject player { get { return _player; } }
    public Rigidbody2D rigidBody { get { return _rigidBody; } }
    public Transform spawnPointLeft { get { return _spawnPointLeft; } }
    public Transform spawnPointRight { get { return _spawnPointRight; } }
    public Color originalColor { get { return _originalColor; } }
    /// <summary>
    /// Perception clears playerVisible and playerAttackRange at the start of every FixedUpdate and
    /// sets them again only when it sees the player, so they hold the result of the latest physics
    /// step.
    /// </summary>
    public bool playerVisible { get { return _playerVisible; } set { _playerVisible = value; } }
    public bool playerAttackRange { get { return _playerAttackRange; } set { _playerAttackRange = value; } }
    public bool attacked { get { return _attacked; } set { _attacked = value; } }
    public bool canAttack { get { return _canAttack; } set { _canAttack = value; } }
    public bool canMove { get { return _canMove; } set { _canMove = value; } }
    /// <summary>
    /// Awake sets this to Standby. LootTable drops loot and destroys the enemy on the first frame
    /// it reads Die.
    /// </summary>
    public EnemyState enemyState { get { return _enemyState; } set { _enemyState = value; } }
    public EnemyType enemyType { get { return _enemyType; } }
    public MonsterType monsterType { get { return _monsterType; } }
    public StatusEffect status { get { return _status; } set { _status = value; } }
    public float movementSpeed { get { return _movementSpeed; } set { _movementSpeed = value; } }
    /// <summary>
    /// The setter stores any value unchecked, so the callers must keep health between zero and
    /// maxHealth.
    /// </summary>
    public float health { get { return _health; } set { _health = value; } }
    public float maxHealth { get { return _maxHealth; } set { _maxHealth = value; } }
    public float attackCoolDown { get { return _attackCoolDown; } set { _attackCoolDown = value; } }
    /// <summary>
    /// Perception writes this only while the player is both visible and within attackRange. At
    /// other times it keeps the last measured distance, which starts at 0.
    /// </summary>
    public float distanceToPlayer { get { return _distanceToPlayer; } set { _distanceToPlayer = value; } }
    public float minDistanceToPlayer { get { return _minDistanceToPlayer; } set { _minDistanceToPlayer = value; } }
    /// <summary>
    /// Perception sets Vector2.right or Vector2.left from the sign of the x difference to the
    /// player, and Vector2.down when the x values match.
    /// </summary>
    public Vector2 direction { get { return _direction; } set { _direction = value; } }
    public int jumpHeight { get { return _jumpHeight; } set { _jumpHeight = value; } }
    public float jumpForce { get { return _jumpForce; } set { _jumpForce = value; } }

    //Resistances
    public bool resistingFire { get { return _resistingFire; } }
    public bool resistingWater { get { return _resistingWater; } }
    public bool resistingAir { get { return _resistingAir; } }
    public bool resistingEarth { get { return _resistingEarth; } }
    public bool resistingHoly { get { return _resistingHoly; } }
    public bool resistingDark { get { return _resistingDark; } }
    /// <summary>
    /// Each getter returns the stored percentage (0 to 100 in the inspector) whatever the matching
    /// resisting flag says, because the two are separate fields.
    /// </summary>
    public int resistanceFire { get { return _resistanceFire; } }
    public int resistanceWater { get { return _resistanceWater; } }
    public int resistanceAir { get { return _resistanceAir; } }
    public int resistanceEarth { get { return _resistanceEarth; } }
    public int resistanceHoly { get { return _resistanceHoly; } }
    public int resistanceDark { get { return _resistanceDark; } }


    //Materials
    public Material disolveMaterial { get { return _disolveMaterial; } }
    public Material originalMaterial { get { return _originalMaterial; } }
    public Material burnedMaterial { get { return _burnedMaterial; } }
    public Material paralyzedMaterial { get { return _paralyzedMaterial; } }
    public Material poisonMaterial { get { return _poisonMaterial; } }
    public Material spellboundMaterial { get { return _spellboundMaterial; } }
    public Material slowedSnowMaterial { get { return _slowedSnowMaterial; } }
    public Material slowedWindMaterial { get { return _slowedWindMaterial; } }

    //vars
    private GameObject _player;
    private Rigidbody2D _rigidBody;
    private Transform _spawnPointLeft;
    private Transform _spawnPointRight;
    private Color _originalColor;
    private bool _playerVisible;
    private bool _playerAttackRange;
    private bool _attacked;
    /// <summary>
    /// Both start true, so a freshly spawned enemy may move and attack before any other component
    /// restricts it.
    /// </summary>
    private bool _canAttack = true;
    private bool _canMove = true;

    [ColoredHeader("Typ of BlackBoard","yellow")]
    [SerializeField] BlackBoardType _boardType = BlackBoardType.Enemy_1SpawnPoint;

    [SerializeField, Ink("green")] MonsterType _monsterType = MonsterType.Default;
    [SerializeField, Ink("yellow")] EnemyType _enemyType = EnemyType.Melee;
    EnemyState _enemyState;

    //Status
    [SerializeField, Ink(0.8f, 1f, 0.4f)] StatusEffect _status = StatusEffect.Normal;

    //Resistances

    //Bool
    [SerializeField, Ink(250,100,150)] 
    bool _hasResistances = false;

    [Seperator("yellow",2,5)]
    [ColoredHeader("Stats",250,250,150)]
    [SerializeField, EnumHide("_boardType", (int)BlackBoardType.Enemy_NoSpawnPoints, true), Range(1, 10)] float _maxHealth;
    /// <summary>
    /// This field is not serialized. Awake copies _maxHealth into it, so every enemy starts at full
    /// health within the 1 to 10 range.
    /// </summary>
    float _health;
    [SerializeField, Range(1, 10)] float _movementSpeed;
    [SerializeField, EnumHide("_boardType", (int)BlackBoardType.Enemy_NoSpawnPoints, true), Range(0.1f, 10)] float _attackCoolDown;
    [SerializeField, Range(0, 4)] int _jumpHeight;
    [SerializeField, Range(1, 10)] float _jumpForce = 2f;

    //Finder
    [SerializeField, EnumHide("_boardType", (int)BlackBoardType.Enemy_NoSpawnPoints, true), Range(0, 10)] float _minDistanceToPlayer;
    float _distanceToPlayer = 0f;
    Vector2 _direction;

    //Values
    [Seperator(2,5)]
    [ColoredHeader("Resisting",0.8f,0.9f,1f)]
    [ConditionalHide("_hasResistances", true), SerializeField] bool _resistingFire;
    [ConditionalHide("_hasResistances", true), SerializeField] bool _resistingWater;
    [ConditionalHide("_hasResistances", true), SerializeField] bool _resistingAir;
    [ConditionalHide("_hasResistances", true), SerializeField] bool _resistingEarth;
    [ConditionalHide("_hasResistances", true), SerializeField] bool _resistingHoly;
    [ConditionalHide("_hasResistances", true), SerializeField] bool _resistingDark;
    [Header("Resist Values (%)")]

    [ConditionalHide("_resistingFire", true), SerializeField, Range(0f, 100f)] int _resistanceFire;
    [ConditionalHide("_resistingWater", true), SerializeField, Range(0f, 100f)] int _resistanceWater;
    [ConditionalHide("_resistingAir", true), SerializeField, Range(0f, 100f)] int _resistanceAir;
    [ConditionalHide("_resistingEarth", true), SerializeField, Range(0f, 100f)] int _resistanceEarth;
    [ConditionalHide("_resistingHoly", true), SerializeField, Range(0f, 100f)] int _resistanceHoly;
    [ConditionalHide("_resistingDark", true), SerializeField, Range(0f, 100f)] int _resistanceDark;

    [Header("Status Effect Colors")]
    [SerializeField] Color _burnColor;
    [SerializeField] Color _paralyzedColor;
    [SerializeField] Color _poisonColor;
    [SerializeField] Color _spellboundColor;
    [SerializeField] Color _slowColor;

    [ColoredHeader("Materials",0.8f,0.9f,1f)]
    [SerializeField]private Material _originalMaterial;
    [SerializeField]private Material _disolveMaterial;
    [SerializeField]private Material _burnedMaterial;
    [SerializeField]private Material _paralyzedMaterial;
    [SerializeField]private Material _poisonMaterial;
    [SerializeField]private Material _spellboundMaterial;
    [SerializeField]private Material _slowedSnowMaterial;
    [SerializeField]private Material _slowedWindMaterial;

    /// <summary>
    /// Awake runs before any component's Start, so readers that wait until Start see health, player
    /// and spawn points already set.
    /// </summary>
    private void Awake()
    {
        _health = _maxHealth;
        _attacked = false;
        _enemyState = EnemyState.Standby;

        // This returns null when no active object is tagged Player, and every later board.player
        // access would then throw.
        _player = GameObject.FindGameObjectWithTag("Player");

        // The color is captured once here, so originalColor keeps the sprite's starting tint even
        // after other code changes the renderer color.
        _originalColor = GetComponent<SpriteRenderer>().color;

        // With one spawn point both sides use child 0, so callers may ask for left or right
        // without checking the board type.
        if (_boardType == BlackBoardType.Enemy_1SpawnPoint)
        {
            _spawnPointLeft = gameObject.transform.GetChild(0);
            _spawnPointRight = gameObject.transform.GetChild(0);
        }

        // Hierarchy order decides the sides: the first child is left and the second is right.
        // GetChild throws if the object has fewer children than the board type needs.
        if (_boardType == BlackBoardType.Enemy_2SpawnPoints)
        {
            _spawnPointLeft = gameObject.transform.GetChild(0);
            _spawnPointRight = gameObject.transform.GetChild(1);
        }

        // For other board types such as Enemy_NoSpawnPoints, both spawn points stay null.
        _rigidBody = gameObject.GetComponent<Rigidbody2D>();
    }



}
