/// <summary>
/// Called with the object an operation reached, e.g. the camera's target on arrival.
/// </summary>
public delegate void Callback<T>(T arg);
