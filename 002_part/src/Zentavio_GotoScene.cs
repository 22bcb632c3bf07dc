/*
 * Loads a named scene once, in the background, holding activation until m_WaitingDuration unscaled
 * seconds after the request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Zentavio_GotoScene : MonoBehaviour
{
    [SerializeField]
    private string m_TargetSceneName;
    [SerializeField]
    private bool m_Autostart = false;
    // check before to open scene
    public bool IsStarted { get; private set; } = false;

    [SerializeField, Range(0, 3600)]
    private float m_WaitingDuration = 0;

    public void Execute()
    {
        TryToExecute();
    }

    public bool TryToExecute()
    {
        if (IsStarted)
        {
            return false;
        }
        // A blank name or one not listed in Build Settings is rejected before IsStarted is set, so
        // a later call may retry.
        if (string.IsNullOrWhiteSpace(m_TargetSceneName) || SceneUtility.GetBuildIndexByScenePath(m_TargetSceneName) < 0)
        {
            Debug.LogError("Can't find scene to load from Build Settings : " + m_TargetSceneName + " !");
            return false;
        }
        
        IsStarted = true;
        StartCoroutine(LoadScene());

        return true;
    }
    private IEnumerator LoadScene()
    {
        float timeout = Time.unscaledTime + m_WaitingDuration;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(m_TargetSceneName);
        // With activation held, isDone stays false; unscaled time keeps the delay independent of
        // Time.timeScale, so a 2 s wait requested at time 10 activates on the first frame past 12.
        asyncLoad.allowSceneActivation = false;
        while (!asyncLoad.isDone)
        {
            if (!asyncLoad.allowSceneActivation)
            {
                if (Time.unscaledTime > timeout)
                {
                    asyncLoad.allowSceneActivation = true;
                }
            }
            yield return null;
        }
    }
    private void Start()
    {
        if (m_Autostart)
        {
            TryToExecute();
        }
    }
}
