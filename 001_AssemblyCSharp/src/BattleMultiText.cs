/*
 * Shows a popup image paired with a sound, using the sprite and clip at the same index, then
 * closes the popup after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMultiText : MonoBehaviour {
    public AudioClip[] clips;
    public Sprite[] sprites;

    private Image imgMulti;
    private AudioSource audioSource;

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        imgMulti  = transform.GetChild(0).GetComponent<Image>();
    }

	// Update is called once per frame
	void Update () {
		
	}

    public void ShowMultiText (int idx) {
        // sprites and clips act as parallel arrays, so an index outside either array throws.
        imgMulti.sprite = sprites[idx];
        audioSource.PlayOneShot(clips[idx]);
        imgMulti.GetComponent<ImagePopupControl>().OpenPopup(0, true);
        imgMulti.GetComponent<ImagePopupControl>().ClosePopup(2f);
    }
}
