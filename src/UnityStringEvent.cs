/*
 * Concrete serializable UnityEvent types with one argument; Controller raises the int one.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityStringEvent : UnityEvent<string> { }
[System.Serializable]
public class UnityIntEvent : UnityEvent<int> { }
