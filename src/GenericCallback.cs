/// <summary>
/// Delegates for a callback with one argument and for one with none.
/// </summary>
public delegate void GenericCallback<T>(T arg);

public delegate void GenericTrigger();
