/*
 * Each time the object is enabled, picks a random Animator Blend value from 0 to 1 and plays the
 * Blend state.
 */
using UnityEngine;

public class RandomizePauseTextAnim : MonoBehaviour
{

    private Animator anim;

    // Use this for initialization
    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void RandomizeBlend()
    {
        float blendValue = Random.Range(0f, 1f);

        // Awake runs before OnEnable, so anim is normally set by now.
        if (anim != null)
        {
            anim.SetFloat("Blend", blendValue);
        }
    }

    private void OnEnable()
    {
        RandomizeBlend();
        if (anim != null)
        {
            anim.Play("Blend");
        }
    }

}
