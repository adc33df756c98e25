/*
 * Drives one enemy each frame from the shared BlackBoard: DefineEnemyState reclassifies the state
 * from visibility and range, and Update dispatches to wandering, chasing, fleeing or attacking.
 * Movement is decided by short 2D raycasts against the wall and floor layer mask, so the enemy
 * walks only where there is no wall ahead and floor below, and otherwise tries a physics jump.
 * Damage and healing change board health, start colour-flash or dissolve coroutines, and feed
 * status effects from spells that hit it. Attacks and jumps are rate-limited by flags that
 * coroutines set and clear, and sounds go to the AudioManager by a name built from the monster
 * type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BlackBoard))]
public class BaseEnemyAi : MonoBehaviour
{
    private BlackBoard board;

    /// <summary>
    /// Zero until ChooseDirection first finishes, so the first wander frames move nothing.
    /// </summary>
    private Vector3 randomDir = Vector3.zero;
    /// <summary>
    /// True while a ChooseDirection coroutine is running, so Wander starts at most one at a time.
    /// </summary>
    private bool chooseDir;

    [SerializeField] private GameObject spellLeft = default;
    [SerializeField] private GameObject spellRight = default;
    [SerializeField] private GameObject meleePrefab = default;

    //wander bools
    [SerializeField] private bool jumpingNotAllowed = false;
    /// <summary>
    /// Set by a wander jump; ChooseDirection then waits an extra 0.5 to 1 s before picking a new
    /// direction.
    /// </summary>
    private bool isJumping;
    [SerializeField] private LayerMask layer = default;

    //visuals
    [SerializeField] private ParticleSystem m_particleSystem = default;
    /// <summary>
    /// These two flags gate the heal and hit flashes against each other, so only one colour effect
    /// starts at a time.
    /// </summary>
    private bool isRegenerating;
    private bool isGettingDamaged;
    /// <summary>
    /// True during JumpCoolDown; it blocks chase-jumps and wander-jumps alike.
    /// </summary>
    private bool jumpAttack = false;

    public bool CheckIfGettingDamaged()
    {
        return isGettingDamaged;
    }

    void Awake()
    {

        board = GetComponent<BlackBoard>();
        
    }

    // Update is called once per frame
    void Update()
    {
        
        DefineEnemyState();
        // Die and TPose reach the default case, so a dying enemy neither moves nor attacks.
        switch(board.enemyState){ 
            case EnemyState.Wander:
                Wander();
                break;
            case EnemyState.Chase:
                // Only melee enemies can jump while chasing; ranged ones just walk toward the
                // player.
                if (board.enemyType == EnemyType.Melee){
                    ChaseOrJump();
                    break;
                }else{ 
                    Chase();
                    break;
                }
            case EnemyState.Flee:
                Flee();
                break;
            case EnemyState.MeleeAttack:
                MeleeCombat();
                break;
            case EnemyState.RangedAttack:
                RangedCombat();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Standby becomes Wander once. Die, and the TPose set during the death dissolve, are kept;
    /// every other state is reclassified by visibility and range.
    /// </summary>
    private void DefineEnemyState(){
        if(board.enemyState == EnemyState.Standby){
            board.enemyState = EnemyState.Wander;
        }
        if(board.enemyState != EnemyState.Die && board.enemyState != EnemyState.Standby && board.enemyState != EnemyState.TPose){
            // Not visible gives Wander, visible but out of attack range gives Chase, and in range
            // a melee enemy attacks while a ranged one flees when closer than minDistanceToPlayer
            // and shoots otherwise.
            if(board.playerVisible) {
            if (board.playerAttackRange){
                if(board.enemyType == EnemyType.Melee){
                    board.enemyState = EnemyState.MeleeAttack;
                }
                if(board.enemyType == EnemyType.Ranged){
                    if(board.distanceToPlayer < board.minDistanceToPlayer){
                        board.enemyState = EnemyState.Flee;
                    }else{
                        board.enemyState = EnemyState.RangedAttack;
                    }
                }
            }else{board.enemyState = EnemyState.Chase;}
        } else {board.enemyState = EnemyState.Wander;}
        }
        
    }

    private bool CheckForWalls(Vector3 dir){
        // The ray starts 0.25 below the enemy's centre and reaches half the movement speed, for
        // example 2 units at a speed of 4.
        Vector3 Pos = new Vector3(transform.position.x, transform.position.y - 0.25f , transform.position.z);
        RaycastHit2D cast = Physics2D.Raycast(Pos, dir, board.movementSpeed / 2, layer);
        // Converts the hit collider to bool, so true means something on the layer mask was hit.
        return cast.collider;
    }
    private bool CheckForWallAtPosition(Vector3 position){
        // Casts along the current wander direction for movementSpeed plus half the jump height.
        RaycastHit2D cast = Physics2D.Raycast(position, randomDir, board.movementSpeed + board.jumpHeight/2, layer);
        return cast.collider;
    }

    private bool CheckForFloor(Vector3 position){       
        // Example: speed 2 and jumpHeight 3 give a 3.5-unit ray when jumping is allowed and 2
        // units when it is not.
        float float_x_ray = board.movementSpeed;

        if (!jumpingNotAllowed){
            float_x_ray = board.movementSpeed + board.jumpHeight/2;
        }
        RaycastHit2D cast = Physics2D.Raycast(position, Vector2.down, float_x_ray, layer);
        return cast.collider;
    }

    private bool CheckIfJumpPossibleWander(Vector3 dir){
        if(board.enemyState == EnemyState.Wander && !jumpingNotAllowed && !jumpAttack){
            // A jump is considered only when a wall blocks the walking direction.
            if(CheckForWalls(dir)){
                Vector3 dir_ray;

                // Aims the floor probe up and ahead of the wall; with jumpHeight 2, right gives an
                // offset of (2, 1) and left gives (-2, 1).
                if(dir == Vector3.left){
                    dir_ray = new Vector3(dir.x - board.jumpHeight / 2, dir.y + board.jumpHeight / 2 , dir.z);
                }else{
                    dir_ray = new Vector3(dir.x + board.jumpHeight / 2, dir.y + board.jumpHeight / 2 , dir.z);
                }
                if(CheckForFloor(this.transform.position + dir_ray)){ 
                    // For a rightward direction and jumpHeight 2, this offset is (0.75, 0.5), a
                    // point the jump path passes through that must be free of walls.
                    Vector3 floor_ray = new Vector3((dir.x + board.jumpHeight) / 4, (dir.y + board.jumpHeight) / 4, dir.z);
                
                    if(!CheckForWallAtPosition(this.transform.position + floor_ray)){
                        return true;
                    }
                }               
            }
        }
        return false;
    }



    private bool CheckIfJumpPossibleChase(Vector3 dir){ 
        Vector3 floor_ray;

        if(!jumpingNotAllowed){
            if(board.enemyState == EnemyState.Chase){
                // new_dir is already a world position here, unlike the Wander path, which adds it
                // to the transform position; the clearance probe takes its offset from the enemy.
                if(CheckForFloor(dir)){ 
                    floor_ray = new Vector3((dir.x - transform.position.x + board.jumpHeight) / 4, (dir.y - transform.position.y + board.jumpHeight) / 4, dir.z);
                
                    if(!CheckForWallAtPosition(this.transform.position +floor_ray)){
                        return true;
                        
                    }
                }
            }
        }
        return false;
    }

    

    private void Wander(){
        if (board.canMove){
            if(!chooseDir){
                StartCoroutine(ChooseDirection());
            }

            // The floor is probed a quarter unit ahead, so a ledge edge stops the walk before the
            // enemy steps off.
            Vector3 corrected_dir = new Vector3(randomDir.x /4, randomDir.y/4, randomDir.z/4);

            if(!CheckForWalls(randomDir) && CheckForFloor(this.transform.position + corrected_dir)){
                transform.position += randomDir * board.movementSpeed * Time.deltaTime;
                return;
            }else{
                if(CheckIfJumpPossibleWander(randomDir)){
                    // The extra 0.75 upward is added to the jump force; isJumping then delays the
                    // next direction choice.
                    board.rigidBody.AddForce(Vector2.up * board.jumpForce + new Vector2(0, 0.75f));
                    isJumping = true;
                    return;
                }
            }
        }else{
            // Adds zero, so a frame where canMove is false leaves the enemy in place.
            transform.position += Vector3.zero;
        }
    }

    IEnumerator ChooseDirection(){
        chooseDir = true;
        yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        if(isJumping){
            yield return new WaitForSeconds(Random.Range(0.5f, 1f));
            isJumping = false;
        }
        
        // Integer Random.Range excludes the upper bound, so this picks 0 or 1 with equal odds;
        // right is drawn with flipX on, left with it off.
        switch (Random.Range(0, 2)){
            case 0:
                randomDir = Vector3.right;
                GetComponent<SpriteRenderer>().flipX = true;
                break;
            case 1:
                randomDir = Vector3.left;
                GetComponent<SpriteRenderer>().flipX = false;
                break;
        }
        chooseDir = false;
    }

    private void ChaseOrJump(){
        if(!jumpAttack){
            // One frame's step toward the player, clamped so it never passes the player.
            Vector2 new_dir = Vector2.MoveTowards(transform.position, board.player.transform.position, board.movementSpeed * Time.deltaTime);

            if(CheckIfJumpPossibleChase(new_dir)){
                Vector2 direction = Vector2.zero;
                // The sideways push is 3 units, and the force adds half of it again, giving 4.5;
                // with equal x it stays zero and the jump goes straight up.
                if(transform.position.x > new_dir.x){
                    GetComponent<SpriteRenderer>().flipX = false;
                    direction = Vector2.left * 3;
                }
                if(transform.position.x < new_dir.x){
                    GetComponent<SpriteRenderer>().flipX = true;
                    direction = Vector2.right * 3;
                }
                board.rigidBody.AddForce(Vector2.up * board.jumpForce + direction + direction / 2);
                // Starts the jumpAttack window, so the following frames fall through to a plain
                // Chase.
                StartCoroutine(JumpCoolDown());

            }else{
                Chase();
            }
        }else{
            Chase();
        }
    }

    /// <summary>
    /// The jump flag goes on at takeoff, and chase-jumps stay blocked for the next 3 s.
    /// </summary>
    IEnumerator JumpCoolDown(){
        jumpAttack = true;
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2.5f);
        jumpAttack = false;
    }
    private void Chase(){

        // The step is taken only with no wall toward the player and floor under the next position;
        // otherwise the enemy stands still this frame.
        if(!CheckForWalls(board.player.transform.position - transform.position) && CheckForFloor(Vector2.MoveTowards(transform.position, board.player.transform.position, board.movementSpeed * Time.deltaTime))){
            Vector2 dirTowards = Vector2.MoveTowards(transform.position, board.player.transform.position, board.movementSpeed * Time.deltaTime);

            if (transform.position.x > dirTowards.x){
                GetComponent<SpriteRenderer>().flipX = false;
                
            }
            if (transform.position.x < dirTowards.x){
                GetComponent<SpriteRenderer>().flipX = true;
                
            }
            // Assigning the Vector2 sets z to 0.
            transform.position = dirTowards;
        }
    }

    private void Flee(){
        // A negative distance in MoveTowards moves away from the player, and the wall check looks
        // in that away direction too.
        if(!CheckForWalls(transform.position - board.player.transform.position) && CheckForFloor(Vector2.MoveTowards(transform.position, board.player.transform.position, -1 * board.movementSpeed * Time.deltaTime))){
            Vector2 dirTowards = Vector2.MoveTowards(transform.position, board.player.transform.position, -1 * board.movementSpeed * Time.deltaTime);

            if (transform.position.x > dirTowards.x){
                GetComponent<SpriteRenderer>().flipX = false;
                
            }
            if (transform.position.x < dirTowards.x){
                GetComponent<SpriteRenderer>().flipX = true;
                
            }
            transform.position = dirTowards; 
        }
    }
    
    private void MeleeCombat(){
        // board.attacked is held by CoolDown, so a new attack starts only after attackCoolDown
        // seconds.
        if(!board.attacked && board.canAttack){
            StartCoroutine(MeleeAnimation(board.direction));
            StartCoroutine(CoolDown());
        }
    }

    public IEnumerator MeleeAnimation(Vector2 direction){
        MonsterSound("attack");
        yield return new WaitForSeconds(0.25f);

        GetComponent<Animator>().SetBool("isAttacking", true);

        // board.direction is read again after the 0.25 s delay, so the side at spawn time decides
        // where the hit appears; frogs get the animation and sound but no melee object.
        if(board.direction == Vector2.left && board.monsterType != MonsterType.Frog){
            Instantiate(meleePrefab, board.spawnPointLeft.position, Quaternion.identity);
        }

        if(board.direction == Vector2.right && board.monsterType != MonsterType.Frog){
            
            // The inverse of identity is identity, so the right-side copy faces the other way only
            // through flipX.
            Instantiate(meleePrefab, board.spawnPointRight.position, Quaternion.Inverse(Quaternion.identity)).GetComponent<SpriteRenderer>().flipX = true;
        }
        
        yield return new WaitForSeconds(0.30f);
        GetComponent<Animator>().SetBool("isAttacking", false);
    }

    private void RangedCombat(){
        if(!board.attacked && board.canAttack){
            GetComponent<SpriteRenderer>().flipX = false;


            //uses object pools give fitting prefab
            enemySpellPool.Instance.CastSpell(this.gameObject, spellLeft, board.player.transform.position);

            MonsterSound("attack");
            StartCoroutine(CoolDown());
        }
    }

    public IEnumerator CoolDown(){
        // Shared by both combat paths, so melee and ranged attacks use the same cooldown flag.
        board.attacked = true;
        yield return new WaitForSeconds(board.attackCoolDown);
        board.attacked = false;
    }

    public void DealDamage(float damage){
        // Health is not clamped here; any result of zero or below is handled by CheckDeath.
        board.health -= damage;
        CheckDeath();
    }

    public void Heal(float regen){
        // An overheal is cut back to maxHealth and shows no flash; only a heal that stays within
        // the maximum starts HealEffect.
        board.health += regen;
        CheckOverheal();
    }

    private void CheckDeath(){
        // Death runs a dissolve: TPose holds the state during the 1.5 s fade, then Die is set.
        // A hit during the fade starts no second dissolve.
        if(board.enemyState == EnemyState.TPose || board.enemyState == EnemyState.Die) return;
        // Example: health 3 hit for 5 becomes -2, so the sprite colour is reset and the dissolve
        // material is applied before the fade starts.
        if(board.health <= 0){            
            board.enemyState = EnemyState.TPose;
            
            this.gameObject.GetComponent<SpriteRenderer>().color = board.originalColor;
            this.gameObject.GetComponent<SpriteRenderer>().material = board.disolveMaterial;
            MonsterSound("death");
            StartCoroutine(DeathEffect());
            m_particleSystem.Play();
        }else{
            StartCoroutine(HitEffect());
        }
    }

    IEnumerator DeathEffect(){
        float k = 0;
            // Thirty steps of 0.05 s raise _Threshold from 0 to 29/30 over 1.5 s, and only then is
            // the state set to Die.
            while (k < 30){
                this.gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Threshold", k/30);
                yield return new WaitForSeconds(0.05f);
                k++;
            }
            board.enemyState = EnemyState.Die;
    }

    private void CheckOverheal(){
        if(board.health > board.maxHealth){
            board.health = board.maxHealth;
        }else{
            StartCoroutine(HealEffect());
        }
    }

    IEnumerator HitEffect(){
        // Skipped while a heal flash runs; otherwise it alternates red and white every 0.1 s with
        // alpha falling from 1 to 0.6, then restores the colour captured at the start.
        if (!isRegenerating){
            isGettingDamaged = true;
            MonsterSound("damaged");
            Color currentColor = this.gameObject.GetComponent<SpriteRenderer>().color;
            
            GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 0.9f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.9f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 0.7f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.7f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 0.6f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.6f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = currentColor;
            // isGettingDamaged stays true 0.25 s longer, which keeps heal flashes from starting
            // for a moment after the hit.
            yield return new WaitForSeconds(0.25f);
            isGettingDamaged = false;
        }
    }
    
    IEnumerator HealEffect(){
        // Skipped while a hit flash runs; otherwise it alternates cyan and white in the same
        // pattern as the hit effect.
        if(!isGettingDamaged){
            isRegenerating = true;
            Color currentColor = this.gameObject.GetComponent<SpriteRenderer>().color;
            
            GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 1f, 0.9f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.9f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 1f, 0.7f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.7f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 1f, 0.6f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.6f);
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().color = currentColor;
            yield return new WaitForSeconds(0.1f);
            isRegenerating = false;            
        }
    }
    void OnTriggerEnter2D(Collider2D collision){
        // Trigger hits on the SpellCollision layer apply damage and the spell's damage type in any
        // enemy state.
        if(collision.gameObject.layer == LayerMask.NameToLayer("SpellCollision")){
            DealDamage(collision.gameObject.GetComponent<SpellComponent>().damage);
            this.gameObject.GetComponent<StatusEffectManagement>().GiveStatus(collision.gameObject.GetComponent<SpellComponent>().GetDamageType());
        }
    }

    void OnCollisionEnter2D(Collision2D collision){
        // Solid collisions are ignored once the enemy is dead or in Standby.
        if (board.enemyState != EnemyState.Die && board.enemyState != EnemyState.Standby){
            if(collision.gameObject.layer == LayerMask.NameToLayer("SpellCollision")){
                if(collision.gameObject.GetComponent<EnemySpellScript>() != null){
                    // The enemy's own kind of spell hurts it only after it has been parried; other
                    // spells are read through SpellComponent.
                    if(collision.gameObject.GetComponent<EnemySpellScript>().m_parried){
                        DealDamage(collision.gameObject.GetComponent<EnemySpellScript>().damage);
                        this.gameObject.GetComponent<StatusEffectManagement>().GiveStatus(collision.gameObject.GetComponent<EnemySpellScript>().GetDamageType());
                    }
                }else{
                    DealDamage(collision.gameObject.GetComponent<SpellComponent>().damage);
                    this.gameObject.GetComponent<StatusEffectManagement>().GiveStatus(collision.gameObject.GetComponent<SpellComponent>().GetDamageType());
                }
            }
        }
    }
    private void MonsterSound(string ending){
        // Example: a Frog attacking asks for "frog_attack", which must match a clip name in the
        // SFX library or nothing plays.
        string clipName = board.monsterType.ToString().ToLower() + "_" + ending;
        AudioManager.GetInstance().PlaySFXAt(clipName ,transform.position);
    }
}
