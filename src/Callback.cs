/// <summary>
/// Called when a purchase succeeds.
/// </summary>
public delegate void Callback();
