/// <summary>
/// Callback with no argument.
/// </summary>
public delegate void OnAction();

/// <summary>
/// Callback with one argument.
/// </summary>
public delegate void OnAction<T>(T value);
