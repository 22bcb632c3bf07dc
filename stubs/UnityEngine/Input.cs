// Stands in for the Unity engine's Input System package: the keys that the host presses.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal InputControl(string displayName)
        {
            this.displayName = displayName;
        }

        public string displayName { get; }
    }

    public class ButtonPressObservable
    {
        internal readonly List<Action<InputControl>> m_Callbacks = new List<Action<InputControl>>();

        /// <summary>
        /// The callback gets each key pressed from now on, in the frame after the press, until the
        /// returned subscription is disposed.
        /// </summary>
        public IDisposable Call(Action<InputControl> callback)
        {
            m_Callbacks.Add(callback);
            return new Subscription(() => m_Callbacks.Remove(callback));
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Action m_Unsubscribe;

            public Subscription(Action unsubscribe)
            {
                m_Unsubscribe = unsubscribe;
            }

            public void Dispose() => m_Unsubscribe();
        }
    }

    public static class InputSystem
    {
        public static ButtonPressObservable onAnyButtonPress { get; } = new ButtonPressObservable();
    }
}
