/*
 * Tints a UI Image either at once or by blending from its current color to a target over a set
 * time, which Update advances each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLensFilter : MonoBehaviour {
    public Image filter;

    private Color clTujuan, clAwal;
    private float timeInit, timeDur;

    // Use this for initialization
    void Start () {
        filter = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update () {
        if (Time.time - timeInit <= timeDur) {
            // Example: a duration of 2 with 1 second elapsed gives 0.5, halfway between the start
            // and target colors.
            float Interpolate = (Time.time - timeInit) / timeDur;
            filter.color = Color.Lerp(clAwal, clTujuan, Interpolate);
        }
    }

    public void ChangeColor (Color color) {
        filter.color = color;
    }

    public void ChangeColor (Color color, float duration) {
        clAwal = filter.color;
        clTujuan = color;
        timeInit = Time.time;
        timeDur = duration;
    }
}
