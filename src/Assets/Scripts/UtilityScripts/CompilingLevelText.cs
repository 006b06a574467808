/*
 * Animates a loading label with one to three trailing dots, changing every phaseInterval seconds
 * and restarting at one dot on each enable.
 */
using UnityEngine;
using TMPro;

public class CompilingLevelText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textComponent;
    private float timer;
    private int phase = 1;  // current phase (1..3)
    public float phaseInterval; // seconds per phase

    private void OnEnable()
    {
        timer = 0f;
        textComponent.text = "Compiling Level.";
        phase = 1;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if (timer >= phaseInterval)
        {
            // The first tick repeats the one-dot text from OnEnable, then shows two, three, one.
            textComponent.text = "Compiling Level" + new string('.', phase);
            phase = (phase % 3) + 1;    // cycles to 1
            timer = 0f;
        }
    }
}
