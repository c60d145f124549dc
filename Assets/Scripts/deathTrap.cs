using UnityEngine;

/// <summary>
/// Trigger that costs lives to the ball and/or player on contact.
/// </summary>
public class deathTrap : MonoBehaviour
{
    public bool deathPlayer = true;
    public bool deathBall = true;
    public int lifeLost = 1;
    private levelManager lvlMng;

    void Start()
    {
        lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent<levelManager>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("ball") && deathBall && lvlMng != null)
        {
                lvlMng.loseLife(lifeLost);
        }
        if (other.gameObject.CompareTag("Player") && deathPlayer && lvlMng != null)
        {
                lvlMng.loseLife(lifeLost);
        }
    }
    /// <summary>
    /// Also fires every physics step while inside; loseLife takes nothing while its red flash
    /// runs, so lifeLost is charged again each second the object stays in the trigger.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("ball") && deathBall && lvlMng != null)
        {
            lvlMng.loseLife(lifeLost);
        }
        if (other.gameObject.CompareTag("Player") && deathPlayer && lvlMng != null)
        {
            lvlMng.loseLife(lifeLost);
        }
    }
}
