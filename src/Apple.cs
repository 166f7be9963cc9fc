using UnityEngine;

/// <summary>
/// A falling apple. Caught by the Player it scores and may heal; reaching the Ground costs a life.
/// </summary>
public class Apple : MonoBehaviour
{
    public int scoreVal;
    public int lifeVal;

    void Start()
    {
        var rbody = GetComponent<Rigidbody>();
        // The drag falls as more items are spawned, as for PowerUpObject.
        int speedMod = (int)(GameManager.instance.totalSpawned / Spawner.instance.appleSpeedIncreaseEach);
        rbody.drag = Spawner.instance.appleInitialDrag / Mathf.Pow(Spawner.instance.appleSpeedMod, speedMod);
        rbody.drag = rbody.drag < Spawner.instance.appleMinSpeed ? Spawner.instance.appleMinSpeed : rbody.drag;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            GameManager.instance.CollectItem(scoreVal, lifeVal);
            SoundManager.instance.PlaySFXSound(AudioState.COLLECT);
            Die();
        }
        else if (col.gameObject.tag == "Ground")
        {
            GameManager.instance.MissItem();
            Die();
        }
    }

    public void Die()
    {
        Destroy(gameObject);
    }
}
