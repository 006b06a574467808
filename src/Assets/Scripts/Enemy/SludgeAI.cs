using System.Collections;
using UnityEngine;

public class SludgeAI : MonoBehaviour
{

    #region Variables

    // References
    [SerializeField] private EnemyHealth enemyHealth;

    [SerializeField] private GameObject spit;
    public bool spawnSpit;

    public Animator animator;

    private GameObject player;
    private Rigidbody2D rb;

    // Movement
    public float moveSpeed;

    // Sludge Spit Attack
    public float spitTimer;
    private bool addingTime = false;

    #endregion

    #region Methods

    void Start()
    {
        // Gets the reference to the player for tracking and shooting and the rigidbody for walking
        player = GameObject.Find("Cyrus");
        rb = gameObject.GetComponent<Rigidbody2D>();

        ResetSpitTimer();
    }

    private void FixedUpdate()
    {
        if (player.transform.position.x < gameObject.transform.position.x)
        {
            transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.x);
        }
        else
        {
            transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.x);
        }

        // Walking
        Vector2 direction = ((Vector2)player.transform.position - rb.position).normalized;
        // Walking pauses during knockback so MovePosition does not override the impulse.
        if (!enemyHealth.takingKnockback)
        {
            rb.MovePosition(rb.position + moveSpeed * Time.fixedDeltaTime * direction);
        }
    }

    /// <summary>
    /// Sets the flag that SpitAttack waits on before creating the spit.
    /// </summary>
    private void SpitBoolean()
    {
        spawnSpit = true;
    }

    private void Update()
    {
        // addingTime limits the 0.3 s delay to once per immunity period. It is re-armed once
        // immunity ends.
        if (enemyHealth.isImmune == true && !addingTime) // When attacked the sludge spits later
        {
            AddTime(0.3f);
        } else if(enemyHealth.isImmune == false)
        {
            addingTime = false;
        }

        spitTimer -= Time.deltaTime;

        if (spitTimer <= 0)
        {
            StartCoroutine(SpitAttack());
            // Reset right away, so the next countdown runs during the spit animation.
            ResetSpitTimer();
        }
    }

    private IEnumerator SpitAttack()
    {
        // Play spit animation
        animator.CrossFade("SlimeSpit", 0);

        // Wait for spit boolean
        while (spawnSpit == false)
        {
            yield return null;
        }
        // Cleared so the next attack waits for a fresh signal.
        spawnSpit = false;

        // Create spit
        Instantiate(spit, rb.position, Quaternion.identity).GetComponent<SludgeSpitDamage>().SetCreator(gameObject);
        // Wait for animator to finish
        while (animator.GetCurrentAnimatorStateInfo(0).IsName("SlimeSpit") && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            // Ends once the state leaves SlimeSpit or its normalized time reaches 1.
            yield return null;
        }

        animator.CrossFade("SlimeWalking", 0);
    }

    public void AddTime(float time) // Adds time when shot by player
    {
        addingTime = true;
        spitTimer += time;
    }

    private void ResetSpitTimer() // Sets a random spit timer
    {
        // A float range, so any delay from 3 to 6 seconds.
        spitTimer = Random.Range(3f, 6f); // Min and Max spit time
    }
    #endregion
}
