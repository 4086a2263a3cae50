/// <summary>
/// Callback signature taking no arguments and returning nothing when races load.
/// </summary>
public delegate void RacesLoadedHandler();
