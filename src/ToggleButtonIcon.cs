/*
 * Swaps the Image sprite between two icons each time the Button is clicked, starting from
 * initialState when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class ToggleButtonIcon : MonoBehaviour {
	public Sprite onIcon, offIcon;
	public bool initialState;

	bool on;
	
	// Use this for initialization
	void Start () {
		var button = GetComponent<Button>();
		button.onClick.AddListener ( () => {
			Click();
		});

		// SetIcon runs here so the shown icon matches initialState before any click.
		on = initialState;
		SetIcon();
    }

    public void Click()
    {
        on = !on;
		SetIcon();
    }
	
	void SetIcon() {
		if( on ) {
			GetComponent<Image>().sprite = onIcon;
		}
		else {
			GetComponent<Image>().sprite = offIcon;
		}
	}
}
