/*
 * Flies a bat in a straight line to where the object named "Cyrus" stood at spawn, then back to
 * its spawn point, then destroys itself. Start captures both endpoints once and places a warning
 * marker at the target. While attacking, Update rebuilds a red aim line each frame between the bat
 * and the target. On arrival the marker and line are removed and returning is set; on every later
 * frame the bat is greyed, its BatDamage hitbox is turned off, and it flies home.
 */
using System.Timers;
using TMPro;
using UnityEngine;

public class BatAI : MonoBehaviour
{
    #region Variables

    [SerializeField] private GameObject warning; // Warning symbol
    private GameObject warningObject;
    [SerializeField] private BatDamage batDamage; // Bat damage info and hitbox
    [SerializeField] private SpriteRenderer spriteRenderer; // For the red tint
    [SerializeField] private GameObject linePrefab;
    private GameObject line;


    // Default
    public bool returning;
    private Vector2 startPosition;

    // Attacking
    private Vector2 targetPosition;
    private GameObject player;
    public int moveSpeed;

    #endregion

    #region Methods

    private void Start()
    {
        player = GameObject.Find("Cyrus");
        startPosition = new Vector2(transform.position.x, transform.position.y);
        targetPosition = new Vector2(player.transform.position.x, player.transform.position.y);
        warningObject = Instantiate(warning, targetPosition, Quaternion.identity);
    }

    private void Update()
    {
        if (!returning) // Attack
        {
            Vector2 direction = (targetPosition - (Vector2)transform.position).normalized;

            // The length runs to a point 1.03 units short of the target along the flight
            // direction, and the midpoint below centres the line on that span.
            float lineLength = Vector2.Distance(transform.position, targetPosition - (direction * 1.03f));
            Vector2 midpoint = (Vector2)transform.position + direction * (lineLength * 0.5f);
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            // The line is destroyed and re-instantiated every frame so that its position, angle
            // and length follow the moving bat.
            if (line != null) { Destroy(line); }
            line = Instantiate(linePrefab, midpoint, Quaternion.Euler(0, 0, angle));
            var lineRenderer = line.transform.Find("RedLine");
            var scale = lineRenderer.localScale;
            scale.x = lineLength;
            lineRenderer.localScale = scale;

            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                Destroy(warningObject);
                Destroy(line);
                returning = true;
            }
        }
        else // Return from where it came
        {
            spriteRenderer.color = new Color32(188, 188, 188, 150);
            batDamage.hitbox.enabled = false;
            transform.position = Vector3.MoveTowards(transform.position, startPosition, moveSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, startPosition) < 0.1f)
            {
                Destroy(gameObject);
            }
        }
    }

    #endregion
}
