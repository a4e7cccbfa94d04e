using UnityEngine.Events;

/// <summary>
/// Concrete types let Unity serialize these one-argument events.
/// </summary>
public class UnityStringEvent : UnityEvent<string> { }
public class UnityIntEvent : UnityEvent<int> { }
