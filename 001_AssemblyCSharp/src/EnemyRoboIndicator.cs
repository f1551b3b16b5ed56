using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a fixed pool of count indicator copies cloned from child 1; child 0 of each copy is the
/// off-screen arrow and child 1 the health bar and name.
/// </summary>
public class EnemyRoboIndicator : MonoBehaviour {
    public int count;
    public GameObject mainCamera;

    GameObject[] indicators;

    void Start () {
        var indicator = transform.GetChild(1).gameObject;
        indicators = new GameObject[count];
        for (int i = 0; i < count; i++) {
            // The template itself is never handed out, so the pool holds exactly count usable
            // copies.
            var collCopy = Object.Instantiate(indicator) as GameObject;
            collCopy.transform.SetParent(indicator.transform.parent);
            collCopy.GetComponent<RectTransform>().anchoredPosition = indicator.GetComponent<RectTransform>().anchoredPosition;
            collCopy.transform.localScale = Vector3.one;
            collCopy.transform.eulerAngles = Vector3.zero;
            indicators[i] = collCopy;
            collCopy.SetActive(false);
        }
    }

    //mendapatkan index indicator yang bisa digunakan
    public int GetIndicatorIdx () {
        // An inactive copy counts as free; it is activated here so the next call skips it. Returns
        // -1 when all are in use, which callers must check before indexing.
        for (int i = 0; i < count; i++) if (!indicators[i].activeSelf) {
            indicators[i].SetActive(true);
            return i;
        }
        return -1;
    }

    //inisialisasi hp bar jika belum
    public void InitHPBar (int idx, float HP, float HPRem, string roboName) {
        indicators[idx].transform.GetChild(1).gameObject.SetActive(true);
        //dapatkan gameobject batang hp pertama (untuk di-clone)
        var hp = indicators[idx].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).gameObject;
        //destroy semua child hpcontainer kecuali child pertama
        for (int i = hp.transform.parent.childCount - 1; i > 0; i--) Object.Destroy(hp.transform.parent.GetChild(i).gameObject);
        //hitung jumlah segmen batang HP
        int HPBarCount = Mathf.CeilToInt(HP / 500f);
        //hitung pembagi dari panjang hp
        float divisor = 256f / HP;
        //instansiasi batang HP
        for (int i = 0; i < HPBarCount; i++) {
            //clone gameobject hpnya
            var HPBar = Object.Instantiate(hp) as GameObject;
            // Clones are parented beside the template, which stays as child 0 and is never sized
            // here.
            HPBar.transform.SetParent(hp.transform.parent);
            //atur posisinya berdasarkan indexnya
            HPBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(divisor * 500 * i, 0f);
            HPBar.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            HPBar.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            //setiap batang mewakili 500 HP, kecuali batang terakhir
            if (i == HPBarCount - 1) {
                //batang terakhir menampung sisa HP
                if (HP == 500 * (i + 1)) HPBar.GetComponent<RectTransform>().sizeDelta = new Vector2(500 * divisor, 22);
                else HPBar.GetComponent<RectTransform>().sizeDelta = new Vector2((HP % 500) * divisor, 22);
            }
            else HPBar.GetComponent<RectTransform>().sizeDelta = new Vector2((500 * divisor)-5, 22);
        }
        //atur nama robot
        indicators[idx].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = roboName;
    }
    //mengubah hp sesuai HPRem (HP dibutuhkan untuk mendapatkan HP.max)
    public void UpdateHPBar (int idx, float HP, float HPRem) {
        // HPRem / HP is the fill fraction; HP of zero gives a non-finite fill.
        indicators[idx].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = HPRem / HP;
    }
    //set posisi
    public void SetIndicatorPos (GameObject obj, float HP, float HPRem, int idx, bool isOffScreen) {
        var canvas = transform as RectTransform;

        //5 unit di atas posisinya jika offscreen, 12 unit jika onscreen
        var indicatorPos = mainCamera.GetComponent<Camera>().WorldToViewportPoint(obj.transform.position + (isOffScreen ? new Vector3(0f, 5f, 0f) : new Vector3(0, 12f, 0f)));
        // Viewport 0..1 is mapped to canvas coordinates centred on the canvas middle, e.g. x 0.5
        // becomes 0.
        var localPos = new Vector2(indicatorPos.x*canvas.sizeDelta.x - canvas.sizeDelta.x*0.5f, indicatorPos.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);

        //offscreen
        if (isOffScreen) {
            //horizontal
            localPos.x = localPos.x < -canvas.sizeDelta.x * 0.5f ? -canvas.sizeDelta.x * 0.5f + 30 : localPos.x;
            // Off-screen positions are pulled 30 units inside the canvas edge so the arrow stays
            // visible.
            localPos.x = localPos.x > canvas.sizeDelta.x * 0.5f ? canvas.sizeDelta.x * 0.5f - 30 : localPos.x;
            //vertikal
            localPos.y = localPos.y < -canvas.sizeDelta.y * 0.5f ? -canvas.sizeDelta.y * 0.5f + 30 : localPos.y;
            localPos.y = localPos.y > canvas.sizeDelta.y * 0.5f ? canvas.sizeDelta.y * 0.5f - 30 : localPos.y;
        }
        //jika di belakang kamera, taruh di bawah layar
        if (indicatorPos.z < 0) localPos.y = -canvas.sizeDelta.y * 0.5f + 30;

        //set posisi indicator
        indicators[idx].GetComponent<RectTransform>().anchoredPosition = localPos;

        //bentuk visual si indicator
        //offscreen
        if (isOffScreen) {
            indicators[idx].transform.GetChild(1).gameObject.SetActive(false);
            indicators[idx].transform.GetChild(0).gameObject.SetActive(true);
        }
        //onscreen
        else {
            indicators[idx].transform.GetChild(0).gameObject.SetActive(false);
            // An active health bar means InitHPBar already ran for this slot; rebuilding every
            // frame would destroy and recreate all segments.
            if (indicators[idx].transform.GetChild(1).gameObject.activeSelf) {
                //update HP yang udah ada
                UpdateHPBar(idx, HP, HPRem);
            }
            else {
                var roboName = obj.name;
                // Names starting with "robots" keep only the text after the first underscore; such
                // a name with no underscore throws.
                if (roboName.StartsWith("robots")) roboName = obj.name.Split('_')[1];
                InitHPBar(idx, HP, HPRem, roboName);
            }
        }
    }

    //reset indicator
    public void ResetIndicator (int idx) {
        // The health bar is hidden too so the next user of this slot runs InitHPBar again.
        indicators[idx].transform.GetChild(1).gameObject.SetActive(false);
        indicators[idx].SetActive(false);
    }

    void Update () {
    }
}
