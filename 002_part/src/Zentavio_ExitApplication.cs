/*
 * Quits the application once, optionally after a delay: TryToExecute sets IsStarted before
 * starting a coroutine that waits m_WaitingDuration seconds and then calls Application.Quit.
 */
using System.Collections;
using UnityEngine;

public class Zentavio_ExitApplication : MonoBehaviour
{
    [SerializeField]
    private bool m_Autostart = false;
    public bool IsStarted { get; private set; } = false;

    [SerializeField, Range(0, 3600)]
    private float m_WaitingDuration = 0;

    public void Execute()
    {
        TryToExecute();
    }

    public bool TryToExecute()
    {
        // Calls after the first return false, so only one exit coroutine ever runs per component.
        if (IsStarted)
        {
            return false;
        }


        IsStarted = true;

        StartCoroutine(ExitApplicationAsync());

        return true;
    }
    private IEnumerator ExitApplicationAsync()
    {
        // A zero duration skips the wait, so Quit is called within the StartCoroutine call itself.
        if (m_WaitingDuration > 0.0f)
        {
            yield return new WaitForSeconds(m_WaitingDuration);
        }

        DoIt();
    }

    public static void DoIt()
    {
        Application.Quit();
    }


    private void Start()
    {
        if (m_Autostart)
        {
            TryToExecute();
        }
    }

    private static void KillThisProcessDueToNewInputSystem()
    {
        var process = System.Diagnostics.Process.GetCurrentProcess();
        if (process != null)
        {
            process.Kill();
        }
    }
}
