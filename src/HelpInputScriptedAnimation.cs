/*
 * Plays a help demo while enabled. This object glides to a random point and plays its particle
 * effect on arrival. The player is then moved to that point's x, and a new point is chosen. A
 * coroutine drives the loop every 0.03 real seconds, so it keeps running with Time.timeScale at 0,
 * and OnDisable stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpInputScriptedAnimation : MonoBehaviour
{

    [Header("Range for input X axis")]
    public float minX;
    public float maxX;
    [Header("Range for input Y axis")]
    public float minY;
    public float maxY;
    [Header("Player")]
    public GameObject player;

    Vector3 pos;
    ParticleSystem vfx;
    bool playerMoving;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        vfx = GetComponentInChildren<ParticleSystem>();
        GenerateRandomPosition();
        StartCoroutine(Animate());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HelpInputTouch()
    {
        // The marker moves again only after the previous effect has finished and the player is not
        // being moved.
        if (!vfx.isPlaying && !playerMoving)
        {
            MoveToPosition();
        }
        if (playerMoving)
        {
            MovePlayer();
        }
    }

    /// <summary>
    /// Restarts itself instead of looping, with each pass starting a fresh coroutine.
    /// </summary>
    IEnumerator Animate()
    {
        HelpInputTouch();
        yield return new WaitForSecondsRealtime(0.03f);
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Draws points until one's x is at least 5 units from the previous target, giving up after 20
    /// tries and keeping the last draw.
    /// </summary>
    void GenerateRandomPosition()
    {
        Vector3 newPos = pos;
        int i = 0;
        do
        {
            pos = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), transform.position.z);
            i++;
            if (i >= 20) break;
        }
        while(Mathf.Abs(pos.x - newPos.x)<5f);

    }

    void MoveToPosition()
    {


        // Moves at most 0.6 units per tick. The effect starts only on exact arrival.
        transform.position = Vector3.MoveTowards(transform.position, pos, 0.6f);
        if (transform.position.Equals(pos))
        {
            vfx.Play();
            playerMoving = true;
        }


    }

    void MovePlayer()
    {
        var newPos = new Vector3(pos.x, player.transform.position.y, player.transform.position.z);
        player.transform.position = Vector3.MoveTowards(player.transform.position, newPos, 3f);
        player.transform.position = newPos;
        if (player.transform.position.Equals(newPos))
        {
            playerMoving = false;
            GenerateRandomPosition();
        }
        else playerMoving = true;
    }
}
