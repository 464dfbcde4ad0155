/*
 * Runs one boss enemy. On enable, it registers with the battle controller, resets its status and
 * HP bar, and starts the single attack coroutine chosen by type. Each coroutine first moves the
 * boss into view while it ignores damage, then clears the invulnerable flag and loops forever,
 * picking a random pattern and pausing between patterns. Hurt scales incoming damage by element
 * and shrinks the HP bar. On death it scatters explosions and coins, ends the boss phase through
 * the battle controller, pays a bonus based on timeAlive, and deactivates the object, which stops
 * its coroutines. Dismiss removes the boss without any reward.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

//This one is for all the bosses
public class Boss : Mob
{
    /// <summary>
    /// OnEnable uses type to pick which coroutine runs, and Hurt and Dismiss use it to add extra
    /// explosions for the serpent, golem and dragon.
    /// </summary>
    public BossEnum type;   //Choose what you want it to be
    /// <summary>
    /// Hurt sets the x scale to hitpoint / maxHitpoint, so the bar shrinks from 1 toward 0 as
    /// hitpoints drain.
    /// </summary>
    public Transform hpBar; //HP bar
    /// <summary>
    /// Set true in OnEnable and cleared by each coroutine once its entry movement ends. While it is
    /// true, Hurt returns before poison or damage is applied.
    /// </summary>
    private bool invulnerable;   //Invulnerable signal
    /// <summary>
    /// Counted up in Update and reset in OnEnable, so it measures time since this activation and
    /// feeds the death score bonus.
    /// </summary>
    private float timeAlive;    //How long the boss has been alive
    /// <summary>
    /// Offsets from the boss position. Only wpn[0] is used as the muzzle for aiming and bullets,
    /// and it is passed to BossBullet.Setup as y first, then x. The gizmo draws every entry.
    /// </summary>
    public Vector3[] wpn = new Vector3[1];  //Weapon locations, used in code
    /// <summary>
    /// Runs each time the pooled object is activated, so every field the fight depends on is reset
    /// here rather than in a constructor.
    /// </summary>
    void OnEnable()
    {
        // An object enabled below y = 0 is switched straight off. This guard comes first, so such
        // an object never joins ActiveMob and never starts an attack coroutine.
        if (transform.position.y < 0f) { gameObject.SetActive(false); return; }
        // The boss joins the same active-mob list as ordinary mobs, presumably so that battle-wide
        // code sees it alongside them.
        BattleController.instance.ActiveMob.Add(this);
        // Invulnerability is raised before the coroutine starts, so the boss cannot be hit while
        // it flies in. The bar shows full whatever hitpoint currently holds, until the first Hurt
        // redraws it.
        invulnerable = true; ClearStatus(); hpBar.localScale = Vector3.one;
        // Only one coroutine is started. A type value not matched by these five cases starts none,
        // so the boss never attacks and stays invulnerable.
        switch (type)
        {
            case BossEnum.fairy: StartCoroutine(fairy()); break; //Crystaline Fairy
            case BossEnum.whelp: StartCoroutine(whelp()); break; //Rock Whelp
            case BossEnum.serpent: StartCoroutine(serpent()); break; //Ice Serpent
            case BossEnum.golem: StartCoroutine(golem()); break; //Underground Golem
            case BossEnum.dragon: StartCoroutine(dragon()); break; //Ground Dragon
        }
        //Player's skill rewards - give you a powerup at various chance (over your purchased Hatchlings)
        float chance = 0f;
        // The gift chance is the larger giftChance of the two hatchlings whose objects are active,
        // and an inactive hatchling counts as zero. For example, 0.1 and 0.25 with both active
        // gives 0.25; with only the first active it gives 0.1.
        if (DragoonTown.instance.hatchlings[0].gameObject.activeSelf) chance = DragoonTown.instance.hatchlings[0].giftChance;
        if (DragoonTown.instance.hatchlings[1].gameObject.activeSelf && DragoonTown.instance.hatchlings[1].giftChance > chance) chance = DragoonTown.instance.hatchlings[1].giftChance;
        // The integer Random.Range excludes its upper bound, so this picks one of powerUp1 to
        // powerUp6. The drop is placed at the origin with a random value between 10 and 20.
        if (chance > 0 && Random.value < chance) ObjectPool.instance.GetObj<Drop>("powerUp" + Random.Range(1, 7)).Setup(Vector3.zero, Random.Range(10f, 20f));
        timeAlive = 0;
    }
    /// <summary>
    /// Replaces the base Update and does not call base.Update. The only per-frame work done here is
    /// the clock.
    /// </summary>
    protected override void Update()
    {
        timeAlive += Time.deltaTime;
    }
    //Boss attack coroutines start here
    IEnumerator golem()
    {
        //Get its drills
        GameObject flash = transform.FindChild("flash").gameObject;
        // The flash and beam children are looked up by name, so both must exist under the golem or
        // these lines fail.
        GameObject beam = transform.FindChild("beam").gameObject;
        // Setting the emitter's min and max emission to 100 turns the beam particles on, and
        // setting them to 0 turns them off. The object's active state is toggled separately.
        ParticleEmitter beamEmit = beam.GetComponent<ParticleEmitter>();
        // Both drills come from the pool with the golem's skin, its position and five times its
        // hitpoints. From then on, each drill's activeSelf tells the golem whether that drill is
        // still alive.
        BossPart left = ObjectPool.instance.GetObj<BossPart>("golemLeft");
        left.Setup(skin, transform.position, 0f, hitpoint * 5f);
        BossPart right = ObjectPool.instance.GetObj<BossPart>("golemRight");
        right.Setup(skin, transform.position, 0f, hitpoint * 5f);
        // The timer rises by 0.9 × deltaTime, so the entry takes about 1.1 s. The golem drops from
        // y 23 to 9.5 at x 0 while the drills close in from x ±7 to x 0 at the same height.
        for (float timer = 0; timer <= 1; timer += Time.deltaTime * 0.9f) { transform.position = Vector3.up * Mathf.Lerp(23, 9.5f, timer); left.transform.position = Vector3.right * Mathf.Lerp(-7, 0, timer) + Vector3.up * Mathf.Lerp(23, 9.5f, timer); right.transform.position = Vector3.right * Mathf.Lerp(7, 0, timer) + Vector3.up * Mathf.Lerp(23, 9.5f, timer); yield return null; }
        // Damage is only accepted half a second after the golem stops moving.
        yield return new WaitForSeconds(0.5f); invulnerable = false;
        while (true)
        {
            // Random.Range(0, 3) yields 0, 1 or 2. Case 3 is reached only by the goto taken when
            // the chosen drill is inactive.
            switch (Random.Range(0, 3))
            {
                // When the left drill is gone, this roll falls through to the aimed shots in case
                // 3 instead of doing nothing.
                case 0: if (left.gameObject.activeSelf) { left.ExecuteAttack(); yield return new WaitForSeconds(3); } else goto case 3; break; //Drill movement
                case 1: if (right.gameObject.activeSelf) { right.ExecuteAttack(); yield return new WaitForSeconds(3); } else goto case 3; break; //Drill movement
                case 2: //Drill con beam
                    flash.SetActive(true);
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Phaser");
                    // The warning before the beam lasts 0.45 s while both drills are alive and 0.2
                    // s once either drill is gone.
                    if (left.gameObject.activeSelf && right.gameObject.activeSelf) yield return new WaitForSeconds(0.45f); else yield return new WaitForSeconds(0.2f);
                    beam.SetActive(true);
                    beamEmit.minEmission = 100f; beamEmit.maxEmission = 100f;
                    yield return new WaitForSeconds(0.4f);
                    // For about 2.1 s the protagonist is checked once per frame. Each frame inside
                    // the open interval x from −1.7 to 2.7 calls Hurt again, so any limit on
                    // repeated hits must come from the protagonist's Hurt.
                    for (float timer = 0f; timer <= 2.1f; timer += Time.deltaTime)
                    {
                        yield return null;
                        if ((BattleController.instance.protagonist.transform.position.x > -1.7f) && (BattleController.instance.protagonist.transform.position.x < 2.7f)) { BattleController.instance.protagonist.Hurt(new Damage { }); }
                    }
                    // Emission stops a second before the beam and flash are hidden.
                    beamEmit.minEmission = 0f; beamEmit.maxEmission = 0f;
                    yield return new WaitForSeconds(1f);
                    flash.SetActive(false);
                    beam.SetActive(false);
                    break;
                case 3: //Golem aimed shots
                    // Nine shots are fired 0.4 s apart, about 3.6 s in all, and each shot is
                    // re-aimed at the protagonist's current Center.
                    for (int i = 0; i < 9; i++)
                    {
                        Vector3 direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //An arrow pointing to you from its mouth
                        // Vector2.Angle is unsigned, from 0 to 180, measured from straight up. The
                        // sign is flipped when the protagonist is left of the muzzle. For example,
                        // a muzzle at (0, 9.5) and a target at (−3, −8.5) give direction (3, 18),
                        // an angle of about 9.5, then −9.5. A target directly below gives 0.
                        float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
                        if (direction.x > 0f) { angle = -angle; }
                        ObjectPool.instance.GetObj<BossBullet>("beam").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                        yield return new WaitForSeconds(0.4f);
                    }
                    break;
            }
            // This pause follows every pattern, including drill attacks that jumped to case 3.
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }
    }
    IEnumerator dragon()
    {
        // The dragon drops from y 23 to 7 in about 1.1 s. It is not given any x, so it sits at x
        // 0.
        for (float timer = 0; timer <= 1; timer += Time.deltaTime * 0.9f) { transform.position = Vector3.up * Mathf.Lerp(23, 7, timer); yield return null; }
        //Initial rock flood
        int count = (BattleController.instance.MobWave * 2) + 2;
        for (int i = 0; i < count; i++)
        {
            ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f, 7f), BattleController.instance.MobSpeed * 2, 2f, false, 5f);
            // Asteroids are spaced 4 / MobSpeed seconds apart, for example 2 s at MobSpeed 2. The
            // dragon stays invulnerable until the whole flood has been sent, so this phase lasts
            // longer on later waves.
            yield return new WaitForSeconds(4 / BattleController.instance.MobSpeed);
        }
        yield return new WaitForSeconds(0.5f); invulnerable = false;
        yield return new WaitForSeconds(Random.Range(2.5f, 4.5f));
        // The fire breath is taken as child index 0, so the hierarchy order of the dragon's
        // children matters.
        GameObject firebreath = transform.GetChild(0).gameObject;
        while (true)
        {
            switch (Random.Range(0,3))
            {
                case 0: //Firebreath
                    firebreath.SetActive(true);
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Firebreath");
                    yield return new WaitForSeconds(1f);
                    for (float timer = 0; timer <= 2.9f; timer += Time.deltaTime)
                    {
                        yield return null;
                        // The horizontal distance is squared and compared with 8.1225, which is
                        // 2.85 squared. This avoids a square root and hurts the protagonist every
                        // frame, for about 2.9 s, while it is within 2.85 units of the dragon in
                        // x.
                        float dist = transform.position.x - BattleController.instance.protagonist.transform.position.x; dist *= dist;
                        if (dist <= 8.1225f) { BattleController.instance.protagonist.Hurt(new Damage { }); }
                    }
                    yield return new WaitForSeconds(0.6f);
                    firebreath.SetActive(false);
                    break;
                case 1: //Walking thunder
                    // The four lanes are at x −6.6, −2.2, 2.2 and 6.6. One lane, chosen from 0 to
                    // 3, gets no rune and no strike.
                    int safe = Random.Range(0, 4);
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == safe) continue;
                        // Runes mark the three lanes that will strike, and the lightning follows
                        // 1.2 s later in the same places.
                        ObjectPool.instance.GetObj<GFX>("runeL").Setup(new Vector3(-6.6f + 4.4f * i, -11.5f, 5));
                    }
                    yield return new WaitForSeconds(1.2f);
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Thunder");
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == safe) continue;
                        ObjectPool.instance.GetObj<GFX>("lightning").Setup(new Vector3(-6.6f + 4.4f * i, -11.5f, 5));
                        // Each strike is checked once, at the moment it lands. The hit band is 3
                        // units wide on each side, while lanes are 4.4 apart. With safe = 1, the
                        // protagonist escapes only for x from −3.6 to −0.8. A spot between two
                        // struck lanes, such as x = 0 when safe is 0 or 3, calls Hurt twice.
                        float dist = (-6.6f + 4.4f * i) - BattleController.instance.protagonist.transform.position.x;
                        if (dist < 0) { dist = -dist; }
                        if (dist < 3f) { BattleController.instance.protagonist.Hurt(new Damage { }); }
                    }
                    yield return new WaitForSeconds(1f);
                    break;
                case 2: //Spawn mobs (RuneF)
                    // count is reused here as a roll from 0 to 2: 0 spawns a rune mob on the left,
                    // 1 on the right, and 2 on both sides.
                    count = Random.Range(0, 3);
                    if (count == 0 || count == 2) { ObjectPool.instance.GetObj<Mob>(Random.value > 0.5f ? "runeA" : "runeB").Setup(null, new Vector3(Random.Range(-7f, -5f), Random.Range(1f, 2f), 0), 4, 0); }
                    if (count == 1 || count == 2) { ObjectPool.instance.GetObj<Mob>(Random.value > 0.5f ? "runeA" : "runeB").Setup(null, new Vector3(Random.Range(5f, 7f), Random.Range(1f, 2f), 0), 4, 0); }
                    // There is a 20% chance to jump straight into the fire breath, which skips the
                    // 5 s wait below.
                    if (Random.value < 0.2f) goto case 0; //Chain straight into firebreath
                    // The thunder follow-up is only possible when a single mob spawned, and only
                    // on a further 20% roll.
                    if (count < 2 && Random.value < 0.2f) goto case 1; //Or into thunder
                    yield return new WaitForSeconds(5f);
                    break;
            }
            yield return new WaitForSeconds(Random.Range(2f, 3f));
        }
    }
    IEnumerator serpent()
    {
        // Waits one frame before spawning anything.
        yield return null;
        //Spawn minions
        int mobType = BattleController.instance.MobWave; //Mob spawn group
        // Eight minions are spawned on a grid at y 19, 23, 27 and 31, with x ±3.5 and ±7
        // alternating. Each is given 1.6 × MobSpeed and 0.002 of the serpent's hitpoints, for
        // example 10 when the serpent has 5000.
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 19f + Vector3.right * 3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 19f + Vector3.right * -3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 23f + Vector3.right * 7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 23f + Vector3.right * -7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 27f + Vector3.right * 3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 27f + Vector3.right * -3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 31f + Vector3.right * 7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 31f + Vector3.right * -7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        // The serpent descends from y 23 to 6.5 between the two minion batches.
        for (float timer = 0; timer <= 1; timer += Time.deltaTime * 0.9f) { transform.position = Vector3.up * Mathf.Lerp(23, 6.5f, timer); yield return null; }
        // The second batch uses the next group, and anything past 5 falls back to 4. Wave 4 gives
        // group 5, and wave 5 gives 6, which becomes 4.
        mobType++; if (mobType > 5) mobType = 4; //Only up to batch #5
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 19f + Vector3.right * 3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 19f + Vector3.right * -3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 23f + Vector3.right * 7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 23f + Vector3.right * -7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 27f + Vector3.right * 3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 27f + Vector3.right * -3.5f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 31f + Vector3.right * 7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        ObjectPool.instance.GetObj<Mob>(DragoonConfig.instance.MobCfg["mob"][mobType]["prefab"]).Setup(DragoonConfig.instance.MobCfg["mob"][mobType][Random.Range(1, 5)], Vector3.up * 31f + Vector3.right * -7f, BattleController.instance.MobSpeed * 1.6f, hitpoint * 0.002f);
        //Also spawn some asteroids
        int count = (BattleController.instance.MobWave * 2) + 2;
        for (int i = 0; i < count; i++)
        {
            ObjectPool.instance.GetObj<AsteroidControl>("asteroid").Setup(Random.Range(-7f, 7f), BattleController.instance.MobSpeed * 2, 2f, false, 5f);
            yield return new WaitForSeconds(4 / BattleController.instance.MobSpeed);
        }
        yield return new WaitForSeconds(0.5f); invulnerable = false;
        yield return new WaitForSeconds(Random.Range(2.5f, 4.5f));
        while (true)
        {
            switch (Random.Range(0, 3))
            {
                case 0: //Spin, spin, spin (anticlockwise)
                    // Thirteen shots run from −90 to 270 in 30° steps, one full turn. The second
                    // lap starts at i = 1 because 270 already points the same way as −90. That
                    // makes 25 bullets about 0.04 s apart, fired 2 units above the muzzle.
                    for (int i = 0; i < 13; i++) { ObjectPool.instance.GetObj<BossBullet>("mobtrack").Setup(transform, wpn[0].y + 2, wpn[0].x, -90 + i * 30, new Damage { }); yield return new WaitForSeconds(0.04f); }
                    for (int i = 1; i < 13; i++) { ObjectPool.instance.GetObj<BossBullet>("mobtrack").Setup(transform, wpn[0].y + 2, wpn[0].x, -90 + i * 30, new Damage { }); yield return new WaitForSeconds(0.04f); }
                    break;
                case 1: //Split shot
                    // The split shot is aimed once, using the same signed-angle method as the
                    // golem's aimed shots.
                    Vector3 direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //An arrow pointing to you from its mouth
                    float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
                    if (direction.x > 0f) { angle = -angle; }
                    ObjectPool.instance.GetObj<BossBullet>("serpentSplit").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                    break;
                case 2: //Delayed split shot
                    // direction and angle were declared in case 1, but switch sections share one
                    // scope, so they are simply reassigned here.
                    direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //Same here
                    angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
                    if (direction.x > 0f) { angle = -angle; }
                    ObjectPool.instance.GetObj<BossBullet>("serpentSplit2").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                    break;
            }
            yield return new WaitForSeconds(Random.Range(2f, 3f));
        }
    }
    IEnumerator whelp()
    {
        // The whelp drops from y 23 to 10 at x 0.
        for (float timer = 0; timer <= 1; timer += Time.deltaTime * 0.9f) { transform.position = Vector3.up * Mathf.Lerp(23, 10, timer); yield return null; }
        yield return new WaitForSeconds(0.5f);
        invulnerable = false;
        // The opening attack is aimed once and then fired as three volleys, 0.06 s apart. Each
        // volley is a three-way spread at the aimed angle and 12° either side of it.
        Vector3 direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //An arrow pointing to you from its mouth
        float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
        if (direction.x > 0f) { angle = -angle; }
        for (int i = 0; i < 3; i++)
        {
            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle - 12, new Damage { });
            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle + 12, new Damage { });
            yield return new WaitForSeconds(0.06f);
        }
        yield return new WaitForSeconds(Random.Range(1f, 2f));
        while (true)
        {
            float x;
            // Five patterns, chosen from 0 to 4 with equal odds.
            switch (Random.Range(0, 5))
            {
                case 0: //Aimed shot
                    direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //Same here
                    angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y)); //Same here
                    if (direction.x > 0f) { angle = -angle; }
                    for (int i = 0; i < 3; i++)
                    {
                        ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle - 12, new Damage { });
                        ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                        ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle + 12, new Damage { });
                        yield return new WaitForSeconds(0.06f);
                    }
                    break;
                case 1: //Horizontal smart reposition
                    for (int j = 0; j < 3; j++)
                    {
                        // Three random stops are picked between x −7 and 7.
                        x = Random.Range(-7f, 7f);
                        // The whelp moves at up to 20 units per second. Mathf.Min clips the last
                        // step so it never overshoots. The loop ends once the squared gap is at
                        // most 0.01, that is within 0.1 units.
                        while ((x - transform.position.x) * (x - transform.position.x) > 0.01f)
                        {
                            if (x > transform.position.x) { transform.position += Vector3.right * Mathf.Min(x - transform.position.x, 20f * Time.deltaTime); }
                            else { transform.position -= Vector3.right * Mathf.Min(transform.position.x - x, 20f * Time.deltaTime); }
                            yield return null;
                        }
                        for (int i = 0; i < 3; i++)
                        {
                            // A fixed 0° is the value the aiming formula gives for a target
                            // directly below, so these spreads fire straight down from each stop.
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, -12, new Damage { });
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 0f, new Damage { });
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 12, new Damage { });
                            yield return new WaitForSeconds(0.06f);
                        }
                        yield return new WaitForSeconds(0.5f);
                    }
                    // After the three stops the whelp slides back to x 0, the x where its entry
                    // left it.
                    x = 0f;
                    while ((x - transform.position.x) * (x - transform.position.x) > 0.01f)
                    {
                        if (x > transform.position.x) { transform.position += Vector3.right * Mathf.Min(x - transform.position.x, 20f * Time.deltaTime); }
                        else { transform.position -= Vector3.right * Mathf.Min(transform.position.x - x, 20f * Time.deltaTime); }
                        yield return null;
                    }
                    break;
                case 2: //Barrage
                    // The integer range gives 3, 4 or 5 bursts. Each burst is re-aimed after a 0.5
                    // s wait and fires three bullets 0.05 s apart.
                    int count = Random.Range(3, 6);
                    for (int j = 0; j < count; j++)
                    {
                        yield return new WaitForSeconds(0.5f);
                        direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //Same here
                        angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y)); //Same here
                        if (direction.x > 0f) { angle = -angle; }
                        for (int i = 0; i < 3; i++)
                        {
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                            yield return new WaitForSeconds(0.05f);
                        }
                    }
                    break;
                case 3: //Fan formation
                    for (int i = 0; i < 9; i++)
                    {
                        // Every bullet is re-aimed at the protagonist and then scattered by up to
                        // 20° either way.
                        direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //Same here
                        angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y)); //Same here
                        if (direction.x > 0f) { angle = -angle; }
                        angle += Random.Range(-20f, 20f);
                        ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                        yield return new WaitForSeconds(0.05f);
                    }
                    yield return new WaitForSeconds(1f);
                    break;
                case 4: //Bullet curtain
                    // The whelp moves 5 to 8 units out from the centre, on either side with equal
                    // odds.
                    x = Random.Range(5f, 8f); if (Random.value > 0.5f) x = -x;
                    Vector3 destination = new Vector3(x, 1f, 0f);
                    Vector3 oriPosition = transform.position;
                    // A step of 2.6 × deltaTime makes the move to (x, 1, 0) take about 0.38 s.
                    // oriPosition is kept so the same Lerp can bring the whelp back.
                    for (float timer = 0; timer <= 1; timer += Time.deltaTime * 2.6f) { transform.position = Vector3.Lerp(oriPosition, destination, timer); yield return null; }
                    yield return new WaitForSeconds(0.4f);
                    // The aim here is fixed rather than tracking the protagonist, so the curtain
                    // does not depend on where the protagonist stands.
                    direction = transform.position + wpn[0] - new Vector3(0f, -11.65f, 0f); //A fixed point, about 3 u under end of combat zone
                    angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
                    if (direction.x > 0f) { angle = -angle; }
                    // From the right side the four bullets sweep from −45 to +45 around the fixed
                    // aim. From the left side they sweep from +45 to −45, mirroring the order of
                    // the spray.
                    for (int i = 0; i < 4; i++) {
                        if (x > 0f) {
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, -45f + i * 30f + angle, new Damage { });
                        }
                        else {
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 45f - i * 30f + angle, new Damage { });
                        }
                        yield return new WaitForSeconds(0.04f);
                    }
                    // The whelp returns to the position it had before the curtain.
                    for (float timer = 0; timer <= 1; timer += Time.deltaTime * 2.6f) { transform.position = Vector3.Lerp(destination, oriPosition, timer); yield return null; }
                    break;
            }
            //A short pause between patterns gives the player a breather
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }
    }
    IEnumerator fairy()
    {
        // The fairy drops from y 23 to 11 at x 0.
        for (float timer = 0; timer <= 1; timer += Time.deltaTime * 0.9f) { transform.position = Vector3.up * Mathf.Lerp(23, 11, timer); yield return null; }
        yield return new WaitForSeconds(0.5f);
        invulnerable = false;
        for (int i = 0; i < 3; i++)
        {
            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, -12, new Damage { });
            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 0f, new Damage { });
            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 12, new Damage { });
            yield return new WaitForSeconds(0.06f);
        }
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        // stage is switched only by the half-orbit patterns. Stage 0 orbits downward and sets
        // stage 1, and stage 1 orbits upward and sets stage 0.
        int stage = 0; //The "stages", each has slightly different sets of attack
        while (true)
        {
            Vector3 center;
            if (stage == 0)
            {
                // The stage 0 patterns are the triple spread, a seven-shot fan, or the orbit that
                // moves to stage 1.
                switch (Random.Range(0, 3))
                {
                    case 0:
                        for (int i = 0; i < 3; i++)
                        {
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, -12, new Damage { });
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 0f, new Damage { });
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 12, new Damage { });
                            yield return new WaitForSeconds(0.06f);
                        }
                        break;
                    case 1:
                        for (int i = 0; i < 7; i++)
                        {
                            // Seven bullets sweep from −45 to +45 in 15° steps, 0.04 s apart.
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, -45 + i * 15, new Damage { });
                            yield return new WaitForSeconds(0.04f);
                        }
                        break;
                    case 2:
                        // The centre is 5 below the fairy and the offset starts 5 above it, so the
                        // orbit begins at the current position. Rotating 0 to 180 about forward
                        // over about 1 s swings the fairy out to x − 5 and down, ending 10 units
                        // lower.
                        center = transform.position - Vector3.up * 5f; //fixed center of orbit, rotates around vertically (approx)
                        for (float timer = 0f; timer <= 1f; timer += Time.deltaTime * 1.0f)
                        {
                            Vector3 offset = Vector3.up * 5f;
                            offset = Quaternion.AngleAxis(Mathf.Lerp(0, 180, timer), Vector3.forward) * offset;
                            transform.position = center + offset;
                            yield return null;
                        }
                        // Both blocks are plain if statements, so the stage 1 block runs in this
                        // same pass. A pattern from stage 1 follows the orbit without the 1 to 3 s
                        // pause.
                        stage = 1;
                        break;
                }
            }
            // The stage 1 patterns are an aimed burst, repositioning with downward shots, or the
            // orbit that returns to stage 0.
            if (stage == 1)
            {
                switch (Random.Range(0, 3))
                {
                    case 0: //Aimed shot
                        Vector3 direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center; //An arrow pointing to you from its mouth
                        float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
                        if (direction.x > 0f) { angle = -angle; }
                        for (int i = 0; i < 3; i++)
                        {
                            ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, angle, new Damage { });
                            yield return new WaitForSeconds(0.05f);
                        }
                        break;
                    case 1: //Reposition and shoot straight down
                        float x;
                        for (int j = 0; j < 3; j++)
                        {
                            x = Random.Range(-7f, 7f);
                            while ((x - transform.position.x) * (x - transform.position.x) > 0.01f)
                            {
                                // Works like the whelp's repositioning, but faster, at up to 30
                                // units per second.
                                if (x > transform.position.x) { transform.position += Vector3.right * Mathf.Min(x - transform.position.x, 30f * Time.deltaTime); }
                                else { transform.position -= Vector3.right * Mathf.Min(transform.position.x - x, 30f * Time.deltaTime); }
                                yield return null;
                            }
                            for (int i = 0; i < 3; i++)
                            {
                                ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, wpn[0].y, wpn[0].x, 0f, new Damage { });
                                yield return new WaitForSeconds(0.05f);
                            }
                            yield return new WaitForSeconds(0.5f);
                        }
                        // The fairy recentres on x 0 after its three stops.
                        x = 0f;
                        while ((x - transform.position.x) * (x - transform.position.x) > 0.01f)
                        {
                            if (x > transform.position.x) { transform.position += Vector3.right * Mathf.Min(x - transform.position.x, 30f * Time.deltaTime); }
                            else { transform.position -= Vector3.right * Mathf.Min(transform.position.x - x, 30f * Time.deltaTime); }
                            yield return null;
                        }
                        break;
                    case 2:
                        // The mirror image of the stage 0 orbit. It starts at the current
                        // position, swings out to x + 5, and ends 10 units higher, cancelling the
                        // earlier drop in height.
                        center = transform.position + Vector3.up * 5f; //Same here
                        for (float timer = 0f; timer <= 1f; timer += Time.deltaTime * 1.0f)
                        {
                            Vector3 offset = Vector3.up * -5f;
                            offset = Quaternion.AngleAxis(Mathf.Lerp(0, 180, timer), Vector3.forward) * offset;
                            transform.position = center + offset;
                            yield return null;
                        }
                        stage = 0;
                        break;
                }
            }
            yield return new WaitForSeconds(Random.Range(1f, 3f));
        }
    }
    //Take damage
    public override void Hurt(Damage damage)
    {
        // The invulnerable check comes first, so during the entry even poison is not applied.
        if (invulnerable == true) return; //Wait until the boss has entered
        float damageValue = damage.amount; //Start here
        // Poison is passed on to TakePoison, and the hit's amount is still dealt below.
        if (damage.effect == DamageEffect.poison) TakePoison(damage);

        if (damage.type != DamageType.basic) //if physical, no damage modifier
        {
            // Basic damage against an elemental boss is unchanged, while energy damage against a
            // basic boss is multiplied by 1.5.
            if (element == DamageType.basic) { damageValue *= 1.5f; } //normal fighter takes 50% more damage from energy projectiles
            else //for elemental type reaction
            {
                // The element and damage type are compared as ints. A difference of −1 or 2 is a
                // weakness (× 1.3), and 1 or −2 is a resistance (× 0.7). For example, element 1
                // and type 2 give −1, or 1.3 times the damage. A difference of 0, a matching
                // element, leaves the damage unchanged.
                int elementDifference = (int)element - (int)damage.type;
                if (elementDifference == -1 || elementDifference == 2) { damageValue *= 1.3f; } //weak against
                else if (elementDifference == 1 || elementDifference == -2) { damageValue *= 0.7f; } //resistant against
            }
        }

        // damageValue is subtracted as-is, so a poison hit with amount 0 only starts the poison
        // effect.
        hitpoint -= damageValue;
        hpBar.localScale = new Vector3(hitpoint / maxHitpoint, 1f, 1f); //Update HP bar
        if (hitpoint <= 0f)
        {
            ObjectPool.instance.GetObj<GFX>("explode").Setup(Center);
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("Blast2", transform.position);
            // The serpent, golem and dragon jump to the shared case and get five extra explosions
            // within a radius of 5. The fairy and whelp get only the single one.
            switch (type)
            {
                case BossEnum.serpent:
                    for (int c = 0; c < 5; c++) { Vector2 pos = Random.insideUnitCircle * 5f; ObjectPool.instance.GetObj<GFX>("explode").Setup(Center + new Vector3(pos.x, pos.y, 0f)); }
                    break;
                case BossEnum.golem: goto case BossEnum.serpent;
                case BossEnum.dragon: goto case BossEnum.serpent;
            }
            // Exactly 24 coins fall. Each is coin1 85% of the time. While the budget allows, the
            // other rolls give coin4 at about 4.5% (0.15 × 0.3), coin3 at about 3.2% and coin2 at
            // about 7.4%.
            for (int i = 0; i < 24; i++)
            {
                // maxHitpoint is spent as a reward budget here. A coin4 cuts it to a third, and
                // coin3 and coin2 to 0.8 and 0.9 of it. The 50 and 20 thresholds stop the big
                // coins once the budget runs low. This runs after the HP bar was last drawn from
                // maxHitpoint.
                if (Random.value < 0.15f) { if (Random.value < 0.3f && maxHitpoint >= 50f) { ObjectPool.instance.GetObj<Drop>("coin4").Setup(Center, Random.Range(10f, 40f)); maxHitpoint *= 0.33f; } //Waaay much score
                    else if (Random.value < 0.3f && maxHitpoint >= 20f) { ObjectPool.instance.GetObj<Drop>("coin3").Setup(Center, Random.Range(10f, 40f)); maxHitpoint *= 0.8f; }
                    else { ObjectPool.instance.GetObj<Drop>("coin2").Setup(Center, Random.Range(10f, 40f)); maxHitpoint *= 0.9f; }}
                else { ObjectPool.instance.GetObj<Drop>("coin1").Setup(Center, Random.Range(10f, 40f)); }
            }
            // Bossing is cleared before DismissAll runs.
            BattleController.instance.Bossing = false;
            BattleController.instance.DismissAll();
            // A kill report is only sent for a non-empty mobName.
            if (mobName != null && mobName.Length > 0) BattleController.instance.MobKillReport(mobName, true);
            // Lerp clamps its factor, so the bonus falls from 3000 at 0 s to 500 at about 30 s and
            // stays at 500 after that. A 15 s fight pays about 1751.
            BattleController.EarnScore((int)Mathf.Lerp(3000f, 500f, timeAlive * 0.0333f)); //BATTLE BONUS!
            // Deactivating the object stops this boss's running attack coroutine.
            gameObject.SetActive(false);
        }
    }
    //Remove the boss without rewards
    public void Dismiss()
    {
        // Shows the same explosions as a kill, but gives no coins, score bonus or kill report.
        ObjectPool.instance.GetObj<GFX>("explode").Setup(Center);
        switch (type)
        {
            case BossEnum.serpent:
                for (int c = 0; c < 5; c++) { Vector2 pos = Random.insideUnitCircle * 5f; ObjectPool.instance.GetObj<GFX>("explode").Setup(Center + new Vector3(pos.x, pos.y, 0f)); }
                break;
            case BossEnum.golem: goto case BossEnum.serpent;
            case BossEnum.dragon: goto case BossEnum.serpent;
        }
        // Here the boss deactivates before DismissAll and Bossing, the reverse of the order used
        // in Hurt.
        gameObject.SetActive(false);
        BattleController.instance.DismissAll();
        BattleController.instance.Bossing = false;
    }
    /// <summary>
    /// Draws the hitbox in red and each weapon point in blue, both scaled by the x scale only.
    /// </summary>
    protected override void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        if (hitbox.isSphere) { Gizmos.DrawWireSphere(transform.position + hitbox.Center * transform.localScale.x, hitbox.Size.x * transform.localScale.x); }
        else { Gizmos.DrawWireCube(transform.position + hitbox.Center * transform.localScale.x, hitbox.Size * transform.localScale.x); }
        Gizmos.color = Color.blue;
        for (int i = 0; i < wpn.Length; i++) Gizmos.DrawWireSphere(transform.position + wpn[i], 0.2f * transform.localScale.x);
    }
}
