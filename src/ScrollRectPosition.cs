/*
 * Toggles up and down arrow objects from a ScrollRect's vertical normalized position, where 1 is
 * the top. Awake subscribes UpdateArrows to scroll changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectPosition : MonoBehaviour {

    public GameObject upArrow;
    public GameObject downArrow;
    private ScrollRect scroller;

    // Use this for initialization
    void Awake () {
        scroller = GetComponent<ScrollRect>();
        scroller.onValueChanged.AddListener(UpdateArrows);
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void UpdateArrows(Vector2 value)
    {
        // The argument is ignored. For example, at y 0.5 both arrows show, at 0.05 only the up
        // arrow shows, and at 0.95 only the down arrow shows.
        if (scroller.normalizedPosition.y <= 1f && scroller.normalizedPosition.y > 0.1)
        {
            downArrow.SetActive(true);
        }
        if (scroller.normalizedPosition.y <= 0.1)
        {
            downArrow.SetActive(false);
        }
        if (scroller.normalizedPosition.y >= 0f && scroller.normalizedPosition.y < 0.9)
        {
            upArrow.SetActive(true);
        }
        if (scroller.normalizedPosition.y >= 0.9)
        {
            upArrow.SetActive(false);
        }
    }
}
