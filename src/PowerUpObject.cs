/*
 * A falling power-up pickup that gets a random spin on spawn and a drag that shrinks as more items
 * have spawned. Touching the player while no power-up runs activates its entry and removes the
 * pickup; touching the ground just removes it.
 */
using UnityEngine;

public class PowerUpObject : MonoBehaviour
{
    public int powerUpIndex;
    Rigidbody rbody;
    int speedMod;
    // Use this for initialization
    void Start()
    {
        rbody = GetComponent<Rigidbody>();
        rbody.AddTorque(transform.up * Random.Range(-2f, 2f), ForceMode.VelocityChange);
        rbody.AddTorque(transform.right * Random.Range(-2f, 2f), ForceMode.VelocityChange);
        // Drag is divided by appleSpeedMod once per full step of appleSpeedIncreaseEach spawns,
        // then floored at appleMinSpeed; 25 spawned, step 10, initial drag 4 and mod 2 give
        // speedMod 2 and drag 1.
        speedMod = (int)(GameManager.instance.totalSpawned / Spawner.instance.appleSpeedIncreaseEach);
        rbody.drag = Spawner.instance.appleInitialDrag / Mathf.Pow(Spawner.instance.appleSpeedMod, speedMod);
        rbody.drag = rbody.drag < Spawner.instance.appleMinSpeed ? Spawner.instance.appleMinSpeed : rbody.drag;
    }

	// Update is called once per frame
	void Update ()
    {
		
	}

    // ao colidir com o eggmon
    void OnTriggerEnter(Collider col)
    {
        // While a power-up is active, touching the player does nothing and the pickup keeps
        // falling until it reaches the ground.
        if (col.gameObject.tag == "Player" && !PowerUpManager.instance.IsPowerUpActive)
        {
            PowerUpManager.instance.SetActivePowerUp(powerUpIndex);
            SoundManager.instance.PlaySFXSound(AudioState.COLLECT);
            Destroy(gameObject);
        }
        else if(col.gameObject.tag == "Ground")
        {
            Destroy(gameObject);
        }
    }
}
