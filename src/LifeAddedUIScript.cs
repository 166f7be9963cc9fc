using UnityEngine;

/// <summary>
/// The life-gained indicator, shown and hidden through its GameObject's active state.
/// </summary>
public class LifeAddedUIScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowMe()
    {
        gameObject.SetActive(true);
    }

    public void HideMe()
    {
        gameObject.SetActive(false);
    }
}
