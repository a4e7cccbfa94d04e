/*
 * Loads build scene 1 asynchronously when started, mirroring progress in loadingImg.fillAmount.
 * Activation is held back, so Unity's progress stops at 0.9; at that point the bar is set full and
 * activation is allowed, letting the load finish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField] UI2DSprite loadingImg;

    void Start()
    {
        LoadLevel(1);
    }

    public void LoadLevel(int scene)
    {
        StartCoroutine(LoadAsyncGame(scene));
    }


    IEnumerator LoadAsyncGame(int scene)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
        operation.allowSceneActivation = false;

        while (!operation.isDone)
        {
            float progress = operation.progress;
            loadingImg.fillAmount = progress;
            if (progress == 0.9f)
            {
                loadingImg.fillAmount = 1.0f;
                operation.allowSceneActivation = true;

            }
            yield return null;
        }
    }
}
