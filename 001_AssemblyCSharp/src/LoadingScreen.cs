/*
 * Loads battleSceneName additively in the background while cycling loading visuals. Start picks
 * one random LoadingSet and shows its image's parent. Update shows a different text of that set
 * every 0.5 s and changes the txtLoading caption every 1 s. When the load finishes, Play
 * deactivates camera. battleSceneName must be set before this scene starts.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;


public class LoadingScreen : MonoBehaviour
{
    public static string battleSceneName;
    public GameObject camera;

    public List<LoadingSet> sets;
    LoadingSet activeSet;

    AsyncOperation asop;
    float timerText;
    int textId;
    float timerLoading;
    int loadingId;

    public Text txtLoading;
    public string[] loadingText;

    bool isNew = true;

    void Start()
    {
        StartCoroutine("LoadLevel");

        activeSet = sets[Random.Range(0, sets.Count)];
        activeSet.imgMain.transform.parent.gameObject.SetActive(true);
    }



    void Update()
    {
        if (Time.time - timerText > 0.5f)
        {
            textId++;

            timerText = Time.time;

            foreach (Text t in activeSet.texts)
            {
                t.gameObject.SetActive(false);
            }

            // The modulo wraps the index; textId 5 with three texts shows index 2.
            activeSet.texts[textId % activeSet.texts.Length].gameObject.SetActive(true);
        }



        if (Time.time - timerLoading > 1.0f)
        {
            loadingId++;
            timerLoading = Time.time;

            txtLoading.text = loadingText[loadingId % loadingText.Length];
        }
    }


    IEnumerator LoadLevel()
    {
        asop = Application.LoadLevelAdditiveAsync(battleSceneName);

        yield return asop;

        Play ();
        Debug.Log("Loading complete");
    }

    public void Play()
    {
        camera.SetActive(false);
    }
}
