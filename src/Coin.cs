/*
 * Awards score and crystals when a Player-tagged collider enters the trigger, then spawns a pooled
 * particle and hides the coin. Reset shows it again.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField] private int m_ScoreAmount;
    [SerializeField] private int m_CrystalAmount;

    public bool m_IsCenterCoin;

    public void Reset()
    {
        gameObject.SetActive(true);
    }

    public void OnHit()
    {
        Ez.Pooly.Pooly.Spawn("MovingCoinPickupParticle", transform.position, transform.rotation);

        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Center coins are ignored by this trigger handler.
        if(other.tag == "Player" && !m_IsCenterCoin)
        {
            GameManager.Instance.AddScore("BONUS +", m_ScoreAmount);
            GameManager.Instance.AddCrystal(m_CrystalAmount);
            OnHit();
        }
    }
}
