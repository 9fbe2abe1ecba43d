/*
 * Holds health capped at 30 and shows it as images, one per 10 points, all tinted by the current
 * total.
 */
using UnityEngine;
using UnityEngine.UI;
public class Health : MonoBehaviour
{
    private float maxHealth = 30f;
    public Image[] healthPoints;
    public float health;

    // Start is called before the first frame update
    void Start()
    {
        health = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {   
        // Heal can push health past the cap; the excess lasts until this clamp in the next Update.
        if (health > maxHealth)
        {
            health = maxHealth;
        }
        HealthBarFiller();
    }
    private void HealthBarFiller()
    {
        // Colors apply to all points together: above 20 green, above 10 yellow, otherwise red.
        for (int i = 0; i < healthPoints.Length; i++)
        {   
            // Enable or disable heal point
            healthPoints[i].enabled = !IsHealPointEmpty(health, i);

            // Change heal point health bar color
            if(health > 20){
                healthPoints[i].color = Color.green;
            }
            else if (health > 10)
            {   
                healthPoints[i].color = Color.yellow;
            }
            else{
                healthPoints[i].color = Color.red;
            }
        }
    }
    private bool IsHealPointEmpty(float _health, int pointNumber)
    {   
        // Point i shows while i * 10 is below health: at 15, points 0 and 1 show and point 2
        // hides.
        return ((pointNumber*10) >= _health);
    }
    public void Damage(float damagePoints)
    {
        // Damage applies while health is above zero, so one hit can take it below zero.
        if (health > 0)
        {
            health -= damagePoints;
        }
    }

    public void Heal(float healingPoints)
    {
        if (health < maxHealth)
        {   
            health = health + healingPoints;
        }
    }
    
}
