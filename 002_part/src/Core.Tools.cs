using System.Diagnostics;
using UnityEngine;

public static partial class Zentavio
{
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <typeparam name="T">Parameter type</typeparam>
    /// <param name="newValue">Parameter value</param>
    public delegate void OnValueChanged<T>(T newValue);
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <typeparam name="T">First parameter type</typeparam>
    /// <typeparam name="V">Second parameter type</typeparam>
    /// <param name="item">First parameter value</param>
    /// <param name="newValue">Second parameter value</param>
    public delegate void OnValueChanged2<T,V>(T item, V newValue);
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <typeparam name="T">First parameter type</typeparam>
    /// <typeparam name="V">Second and third parameters type</typeparam>
    /// <param name="item">First parameter value</param>
    /// <param name="previousValue">Second parameter value</param>
    /// <param name="newValue">Third parameter value</param>
    public delegate void OnValueChanged3<T,V>(T item, V previousValue, V newValue);
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <typeparam name="T">Parameter type</typeparam>
    /// <param name="newState">Parameter value</param>
    public delegate void OnStateChanged<T>(T newState);
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <typeparam name="T">First parameter type</typeparam>
    /// <param name="previousState">First parameter value</param>
    /// <param name="newState">Second parameter value</param>
    public delegate void OnStateChanged2<T>(T previousState, T newState);
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <param name="isSuccess">True if operation successfull</param>
    public delegate void OnDoneMethod(bool isSuccess);
    /// <summary>
    /// Listener signature declaration
    /// </summary>
    /// <typeparam name="TResult">Result type</typeparam>
    /// <param name="isSuccess">True if operation successfull</param>
    /// <param name="result">Result value</param>
    public delegate void OnDoneMethod<TResult>(bool isSuccess, TResult result);

    /// <summary>
    /// Timeout sub class helper
    /// </summary>
    public class Timeout
    {
        /// <summary>
        /// One stopwatch is shared by every Timeout, started by the first one built and never
        /// stopped.
        /// </summary>
        private static Stopwatch InternalTimer { get; } = new Stopwatch();

        private double m_StartTime;
        private double m_EndTime;
        /// <summary>
        /// Threshold value
        /// </summary>
        public float Threshold { get; }
        /// <summary>
        /// Starts (restart) a timeout
        /// </summary>
        public bool Start()
        {
            // Restarting keeps the same threshold and measures from now.
            m_StartTime = InternalTimer.Elapsed.TotalSeconds;
            m_EndTime = m_StartTime + Threshold;
            return true;
        }
        /// <summary>
        /// Check is timeout is reached
        /// </summary>
        public bool IsReached { get { return InternalTimer.Elapsed.TotalSeconds >= m_EndTime; } }
        /// <summary>
        /// Elapsed seconds since start
        /// </summary>
        public float ElapsedTime { get { return (float)(InternalTimer.Elapsed.TotalSeconds - m_StartTime); } }
        /// <summary>
        /// Elapsed time ratio of threshold
        /// </summary>
        public float ElapsedPercent { get { return ElapsedTime / Threshold; } }
        /// <summary>
        /// Remaining seconds to reach timeout
        /// </summary>
        public float RemainingTime { get { return Mathf.Max(0f, (float)(m_EndTime - InternalTimer.Elapsed.TotalSeconds)); } }
        /// <summary>
        /// Remaining time ratio of threshold
        /// </summary>
        public float RemainingPercent { get { return RemainingTime / Threshold; } }
        /// <summary>
        /// Exceeded seconds to reach timeout
        /// </summary>
        public float ExceededTime { get { return Mathf.Max(0f, (float)(InternalTimer.Elapsed.TotalSeconds - m_EndTime)); } }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="threshold">Timeout value in second(s)</param>
        public Timeout(float threshold)
        {
            // Ensures the shared clock is running before any timeout reads it.
            if(!InternalTimer.IsRunning)
            {
                InternalTimer.Start();
            }
            // A zero or negative threshold becomes 0.001 second.
            Threshold = Mathf.Max(0.001f, threshold);
            // A new timeout is already running from the moment it is built.
            Start();
        }
    }
}
